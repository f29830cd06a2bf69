/*
 * Wraps every new resource-list entry in a horizontal panel with a +/- favorite button in front of
 * it. The patch widens and shifts the entry, adjusts the category's vertical layout, and creates
 * the button with "-" when the resource is already a favorite. Clicking the button toggles
 * membership through FavoriteResources. The patch then collapses the category and registers a
 * listener, so later additions and removals relabel the button.
 */
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace LorriTia.FavoriteResources
{
    [HarmonyPatch(typeof(ResourceCategoryHeader), "NewResourceEntry", typeof(Tag), typeof(GameUtil.MeasureUnit))]
    internal class ResourceCategoryHeader_NewResourceEntry
    {
        private static void Postfix(ResourceCategoryHeader __instance, ResourceEntry __result, Tag resourceTag, GameUtil.MeasureUnit measure)
        {
            var entry = __result;
            var parent = __result.gameObject;

            // The entry's rect is 190 wide, while its layout element prefers 240 and has no
            // minimum.
            Util.rectTransform(parent).ChangeWidth(190);

            var layoutElement = Util.FindOrAddComponent<LayoutElement>(parent);
            layoutElement.minWidth = -1;
            layoutElement.preferredWidth = 240;

            var labelRect = Util.FindOrAddComponent<RectTransform>(parent.transform.GetChild(0));
            labelRect.localPosition += new Vector3(-20, 0);

            var quantityRect = Util.FindOrAddComponent<RectTransform>(parent.transform.GetChild(1));
            quantityRect.localPosition += new Vector3(5, 0);

            var linearLayout = __instance.EntryContainer.GetComponent<VerticalLayoutGroup>();
            linearLayout.childControlHeight = true;
            linearLayout.childAlignment = TextAnchor.UpperRight;
            linearLayout.spacing = 2;
            linearLayout.padding = new RectOffset(0, 0, 5, 5);

            // The wrapper is added to the entry's current parent in the category list, then the
            // entry moves inside it.
            var horizontal = Tools.CreatePanel(entry.transform.parent, "ResourceEntryContainer", Tools.TransparentColor, UIElementPanelType.HorizontalGroup);
            entry.transform.SetParent(horizontal.transform, false);
            var horizontalLayout = Util.FindOrAddComponent<HorizontalLayoutGroup>(horizontal);
            horizontalLayout.childControlHeight = false;
            horizontalLayout.spacing = 3;
            horizontalLayout.childAlignment = TextAnchor.MiddleLeft;

            var favoriteButton = Tools.CreateButton(horizontal, "FavoriteResourceButton", "+", 16, 16);

            favoriteButton.GetComponent<KButton>().transform.GetChild(0).GetComponent<LocText>().text = FavoriteResources.Have(entry.Resource.Name) ? "-" : "+";

            // As first sibling, the button sits left of the entry.
            favoriteButton.transform.SetAsFirstSibling();

            var buttonRect = Util.FindOrAddComponent<RectTransform>(favoriteButton);
            buttonRect.localPosition += new Vector3(-20, 0);

            var tagName = resourceTag.Name;
            // The click reads the saved setting each time, so it stays right after the resource is
            // removed by Shift+click on the panel.
            favoriteButton.onClick += () =>
            {
                var added = FavoriteResources.Have(tagName);
                if (added) FavoriteResources.RemoveItem(tagName);
                else FavoriteResources.AddItem(tagName);
            };

            Util.rectTransform(favoriteButton).anchorMin = Vector2.one;
            Util.rectTransform(favoriteButton).pivot = new Vector2(0.5f, 0.5f);

            // The category is collapsed each time one of its entries is created.
            __instance.SetOpen(false);

            // Lets AddItem and RemoveItem relabel this button and detect when it is gone.
            FavoriteResources.Connect(new FavoriteResourceListener(tagName, favoriteButton));
        }
    }
}
