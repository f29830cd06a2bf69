/*
 * Helpers for walking and shaping a game object hierarchy: logging a subtree, finding a descendant
 * by name, and copying anchoring between RectTransforms. The first two recurse through transform
 * children, handing depth or the search down with each call, and keep no state between calls.
 */
using UnityEngine;

namespace LorriTia
{
    public static class GameObject_Extensions
    {
        /// <summary>
        /// Logs the object and its descendants, indented by depth, each with its components where
        /// asked.
        /// </summary>
        public static void PrintChildren(this GameObject go, bool printComponents = true, int offset = 0)
        {
            // Two spaces per depth level, so a grandchild of the root is indented four.
            var indent = new string(' ', offset * 2);
            Logger.Print($"{indent}{go.name}");
            if (printComponents)
                foreach (var component in go.Components)
                    Logger.Print($"{indent}  - {component.GetType().Name}");

            for (int i = 0; i < go.transform.childCount; i++)
                go.transform.GetChild(i).gameObject.PrintChildren(printComponents, offset + 1);
        }

        /// <summary>
        /// Depth first over all descendants; null when none has that name.
        /// </summary>
        public static GameObject FindChildWithName(this GameObject go, string name)
        {
            for (int i = 0; i < go.transform.childCount; i++)
            {
                var child = go.transform.GetChild(i).gameObject;
                if (child.name == name)
                    return child;
                // A child's whole subtree is searched before its next sibling, so a deep match
                // under an earlier child wins over a direct child further along.
                var found = child.FindChildWithName(name);
                if (found != null)
                    return found;
            }

            return null;
        }

        public static void CopyAnchorAlignment(this GameObject go, GameObject other)
        {
            // A source without a RectTransform gets one added, so its default anchors are what is
            // copied.
            var target = Util.FindOrAddComponent<RectTransform>(go);
            var source = Util.FindOrAddComponent<RectTransform>(other);
            target.anchorMin = source.anchorMin;
            target.anchorMax = source.anchorMax;
            target.pivot = source.pivot;
            target.anchoredPosition = source.anchoredPosition;
        }
    }
}
