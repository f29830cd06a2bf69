/*
 * Builds one row of the favorites panel for a single resource: a clone of the resource-list entry
 * prefab beside a clickable icon, both inside a horizontal container. The constructor instantiates
 * and tags the entry, creates the container, adds the icon through SetPicture, then moves the
 * entry into the container, resizes it and bolds its two text children. The icon's button raises
 * OnClick, whose listener removes the resource from favorites when Shift is held. CleanUp destroys
 * what the constructor created.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorriTia.FavoriteResources
{
    internal class FavoriteResourceEntryContainer
    {
        /// <summary>
        /// Default icon edge in pixels. SetPicture raises it for square or nearly square icons and
        /// lowers it when the scaled long side would be too large.
        /// </summary>
        private const int    MAX = 18;

        public  ResourceEntry                 ResourceEntry { get; }
        public  GameObject                    Container     { get; }
        public  string                        ResourceName  => ResourceEntry.Resource.Name;

        /// <summary>
        /// SetPicture hands this event to the icon's Button, so anything added to it runs on an
        /// icon click.
        /// </summary>
        public readonly Button.ButtonClickedEvent OnClick       = new Button.ButtonClickedEvent();

        private readonly System.Collections.Generic.Dictionary<string, string> _speciesToUi = new System.Collections.Generic.Dictionary<string, string>()
        {
            { "PacuTropicalEgg", "trp_ui" },
            { "PuftBleachstoneEgg", "anti_ui" },
            { "PuftAlphaEgg", "alp_ui" },
            { "PuftOxyliteEgg", "com_ui" },
            { "HatchVeggieEgg", "veg_ui" }
        };

        public FavoriteResourceEntryContainer(Tag tag, GameUtil.MeasureUnit measurement, GameObject prefab, GameObject parent)
        {
            // The clone is created active under parent and moved into Container below, so the
            // container ends up holding the icon holder and then the entry.
            var entry = Util.KInstantiateUI(prefab, parent, true);
            ResourceEntry = entry.GetComponent<ResourceEntry>();
            ResourceEntry.SetTag(tag, measurement);
            entry.SetActive(true);

            Container = Tools.CreatePanel("EntryContainer", parent, Tools.TransparentColor, UIElementPanelType.HorizontalGroup);
            
            Tools.AlignTopLeft(Container);

            var hg = Util.FindOrAddComponent<HorizontalLayoutGroup>(Container);
            hg.childAlignment              = TextAnchor.MiddleRight;
            hg.childControlHeight          = false;
            hg.childControlWidth           = false;
            hg.childForceExpandHeight      = false;
            hg.childForceExpandWidth       = false;
            hg.padding                      = new RectOffset(0, 0, 0, 0);
            hg.spacing                     = 5;

            // Runs before the entry is reparented, so the icon holder is the container's first
            // child and sits left of the entry.
            SetPicture();

            // With a background the entry is 218 wide instead of 228, matching the 5 + 5
            // horizontal padding the panel gets when ShowBackground is on.
            var entryWidth = 228;
            if (Configuration<Settings>.Instance.ShowBackground) entryWidth -= 10;

            ResourceEntry.transform.SetParent(Container.transform, false);
            Util.rectTransform(ResourceEntry).ChangeWidth(entryWidth);
            // A negative minWidth leaves the layout minimum unset, so preferredWidth alone decides
            // the width.
            Util.rectTransform(ResourceEntry).GetComponent<LayoutElement>().minWidth = -1f;
            Util.rectTransform(ResourceEntry).GetComponent<LayoutElement>().preferredWidth = entryWidth;

            // The entry's first child is moved 20 units left, and both children lose their minimum
            // width so they can shrink inside the narrower row.
            var t = Util.FindOrAddComponent<RectTransform>(ResourceEntry.transform.GetChild(0));
            t.localPosition += new Vector3(-20, 0);

            Util.FindOrAddComponent<LayoutElement>(ResourceEntry.transform.GetChild(0)).minWidth = -1f;
            ResourceEntry.transform.GetChild(0).GetComponentInChildren<LocText>().fontStyle = TMPro.FontStyles.Bold;

            Util.FindOrAddComponent<LayoutElement>(ResourceEntry.transform.GetChild(1)).minWidth = -1f;
            ResourceEntry.transform.GetChild(1).GetComponent<LocText>().fontStyle = TMPro.FontStyles.Bold;

            // Fills the value text now instead of waiting for the next timed refresh in
            // FavoriteResources.Update.
            ResourceEntry.UpdateValue();
        }

        /// <summary>
        /// Scales the icon so its short side equals max while the long side keeps the aspect ratio,
        /// lowering max when the long side comes out too large. Example for a 40x20 icon: the ratio
        /// is 2, so max stays 18. The first width is 40 / (20 / 18) = 36, which is over 30, so max
        /// becomes 14. The final size is 28x14.
        /// </summary>
        private void SetPicture()
        {
            var max = MAX;

            var icon = GetUIIcon();
            int width = (int) icon.rect.width, height = (int) icon.rect.height;
            // A square icon gets 20, one a little wider or taller (ratio under 1.3) 19.
            if (width == height) max = 20;
            else if (width / (float) height < 1.3) max = 19;

            // Tall icons: the width is set to max and the height scales. Any tall, non-square icon
            // has a ratio under 1.3, so max starts at 19. Example for 20x30: height 28 > 25, so
            // max becomes 17, and the height is (int)(30 / (20 / 17)) - 1 = 24, with width 17.
            if (width < height)
            {
                height = (int)(icon.rect.height / (icon.rect.width / max));
                if (height > 25) max = 17;
                height = (int)(icon.rect.height / (icon.rect.width / max)) - 1;
                width = max;
            }
            else
            {
                // Wide icons: the height is set to max, and a scaled width over 22, 25 or 30
                // lowers max to 16, 15 or 14.
                width = (int)(icon.rect.width / (icon.rect.height / max));

                if (width > 30) max = 14;
                else if (width > 25) max = 15;
                else if (width > 22) max = 16;

                width = (int)(icon.rect.width / (icon.rect.height / max));
                height = max;
            }

            var holder = Tools.CreatePanel(Container, "ImageHolder", Tools.TransparentColor, UIElementPanelType.HorizontalGroup);
            holder.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.LowerCenter;

            // The holder stays 22x22 whatever icon size was computed; the image itself is sized
            // below.
            Util.rectTransform(holder).sizeDelta = new Vector2(22, 22);

            var image = Tools.CreateImage(holder, icon, "ResourceIcon");
            image.transform.SetAsFirstSibling();

            var button = Util.FindOrAddComponent<Button>(image);
            // Assigning the shared event, not adding a listener, routes this button's clicks to
            // whatever is attached to OnClick.
            button.onClick = OnClick;

            var tooltip = Util.FindOrAddComponent<ToolTip>(image);
            // The translated text's {0} placeholder receives the Shift hotkey label.
            tooltip.toolTip = string.Format(LanguageSelection.Get().SHORTCUT_REMOVE.NAME, STRINGS.UI.FormatAsHotkey("SHIFT"));

            Util.rectTransform(image).sizeDelta = new Vector2(width, height);
            // The 0.9 scale shrinks the drawn icon further, e.g. 28x14 draws at about 25.2x12.6.
            Util.rectTransform(image).localScale = new Vector3(0.9f, 0.9f, 0);
            Util.rectTransform(image).localPosition += new Vector3(0, -10);

            // Plain clicks do nothing. A Shift+click calls RemoveItem, which hides this row and
            // updates the list button.
            OnClick.AddListener(() =>
            {
                if (Tools.ShiftPressed()) FavoriteResources.RemoveItem(ResourceName);
            });
        }

        /// <summary>
        /// Uses the prefab's UI sprite, or else a sprite from the first anim file of its
        /// KBatchedAnimController. Returns null when neither is available.
        /// </summary>
        public Sprite GetUIIcon()
        {
            var resource = ResourceEntry.Resource;
            var prefab = Assets.GetPrefab(resource);

            var sprite = Def.GetUISprite(prefab).first;
            if (sprite != null) return sprite;

            var component = prefab.GetComponent<KBatchedAnimController>();
            return component == null ? null : Def.GetUISpriteFromMultiObjectAnim(component.AnimFiles[0]);
        }

        /// <summary>
        /// Destroying ResourceEntry removes only that component. The entry's GameObject goes when
        /// Container is destroyed, because the constructor moved it inside.
        /// </summary>
        public void CleanUp()
        {
            if (ResourceEntry != null) Object.Destroy(ResourceEntry);
            if (Container != null) Object.Destroy(Container);
        }
    }
}
