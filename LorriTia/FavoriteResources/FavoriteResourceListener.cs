/*
 * Wraps the +/- favorite button of one resource-list entry, so FavoriteResources can relabel it by
 * resource name.
 */
using UnityEngine;

namespace LorriTia.FavoriteResources
{
    public class FavoriteResourceListener
    {
        private readonly KButton _button;
        public string ResourceName { get; }

        public FavoriteResourceListener(string resourceName, KButton button)
        {
            ResourceName = resourceName;
            _button      = button;
        }

        /// <summary>
        /// Shows "-" for a favorite and "+" otherwise. Returns false when the button, its first
        /// child or that child's LocText is missing; callers then drop the listener as stale.
        /// </summary>
        public bool ChangeState(bool state)
        {
            if (_button == null) return false;
            var objText = _button.transform.GetChild(0);
            if (objText == null) return false;
            var text = objText.GetComponent<LocText>();
            if (text == null) return false;
            text.text = state ? "-" : "+";
            return true;
        }
    }
}
