/*
 * When the resource screen activates, creates the favorites panel once beside the screen's hide
 * target and subscribes to discovery events. It first invokes the screen's private Update by
 * reflection; FavoriteResources.Update returns at once then, because ContainerPanel is not set
 * yet. A child named FavoriteResourcesContainer under the screen stops any second creation.
 */
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTia.FavoriteResources
{
    [HarmonyPatch(typeof(ResourceCategoryScreen), "OnActivate")]
    internal class ResourceCategoryScreen_OnActivate
    {
        private static void Postfix(ResourceCategoryScreen __instance)
        {
            AccessTools.Method(__instance.GetType(), "Update").Invoke(__instance, new object[] { });

            if (__instance.gameObject.FindChildWithName("FavoriteResourcesContainer") != null) return;

            // ShowBackground selects the panel colour here and the padding below.
            var currentResourcesContainer = Tools.CreatePanel(__instance.HideTarget.gameObject.transform.parent, "FavoriteResourcesContainer", Configuration<Settings>.Instance.ShowBackground ? Tools.DefaultBlueColor : Tools.TransparentColor, UIElementPanelType.VerticalGroup);
            currentResourcesContainer.CopyAnchorAlignment(__instance.gameObject);

            var layout = currentResourcesContainer.GetComponent<VerticalLayoutGroup>();
            layout.childAlignment = TextAnchor.MiddleLeft;
            layout.childControlWidth            = false;
            layout.childControlHeight           = true;
            layout.childForceExpandWidth        = true;
            layout.spacing                      = 2;
            if (Configuration<Settings>.Instance.ShowBackground)
                layout.padding                      = new RectOffset(5, 5, 10, 5);
            else 
                layout.padding                      = new RectOffset(0, 0, 5, 10);

            FavoriteResources.ContainerPanel = currentResourcesContainer;
            // The discovery handler adds saved favorites as they are discovered, because
            // Initialize skips resources that are still undiscovered.
            WorldInventory.Instance.OnDiscover += Discovered;
        }

        private static void Discovered(Tag category, Tag tag)
        {
            Logger.Print($"Discovered: {category}, {tag}");
            if (Configuration<Settings>.Instance.FavoriteResources.Contains(tag.Name))
                FavoriteResources.AddItem(tag.Name);
        }
    }
}
