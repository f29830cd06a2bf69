/*
 * Sets a transform's RectTransform width or height through sizeDelta while keeping the other axis
 * unchanged.
 */
using UnityEngine;

namespace LorriTia
{
    public static class Transform_Extensions
    {
        public static void ChangeWidth(this Transform transform, int width)
        {
            // Given sizeDelta (100, 40), ChangeWidth(200) gives (200, 40). FindOrAddComponent
            // ensures a RectTransform exists first.
            transform.FindOrAddComponent<RectTransform>().sizeDelta = new Vector2(width, transform.rectTransform().sizeDelta.y);
        }

        public static void ChangeHeight(this Transform transform, int height)
        {
            transform.FindOrAddComponent<RectTransform>().sizeDelta = new Vector2(transform.rectTransform().sizeDelta.x, height);
        }
    }
}
