/*
 * Static helpers for building Unity UI and querying game state. Panels come from DefaultControls
 * with one shared resource set. Each is either parented under a given object or placed on the UI
 * layer, and gets a vertical or horizontal layout group chosen by UIElementPanelType. All
 * CreatePanel overloads funnel into one method. Buttons are cloned from a prefab taken once from
 * the game's confirm dialog and then cached. The class also holds lazily parsed theme colors,
 * modifier-key checks, an upward directory search and floor checks on the grid.
 */
using System;
using System.IO;
using System.Linq;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTia
{
    public class Tools
    {
        /// <summary>
        /// Shared by every DefaultControls call here; it is default-constructed, so no custom
        /// sprites are supplied.
        /// </summary>
        private static readonly DefaultControls.Resources _uiResources = new DefaultControls.Resources();
        /// <summary>
        /// White with zero alpha; the parameterless CreatePanel uses it so the panel background is
        /// invisible.
        /// </summary>
        public static readonly Color TransparentColor = new Color32(255, 255, 255, 0);

        /// <summary>
        /// Parsed from the hex string on first read and kept in _defaultBlueColor, so later reads
        /// skip the parse.
        /// </summary>
        public static Color DefaultBlueColor
        {
            get
            {
                if (_defaultBlueColor != null)
                    return (Color) _defaultBlueColor;

                Color color;
                ColorUtility.TryParseHtmlString("#303443", out color);
                _defaultBlueColor = color;
                return color;
            }
        }

        /// <summary>
        /// Same lazy parse-and-cache pattern as DefaultBlueColor, stored in _defaultPurpleColor;
        /// CreateImage uses it as the fill when no sprite is given.
        /// </summary>
        public static Color DefaultPurpleColor
        {
            get
            {
                if (_defaultPurpleColor != null)
                    return (Color) _defaultPurpleColor;

                Color color;
                ColorUtility.TryParseHtmlString("#874566", out color);
                _defaultPurpleColor = color;
                return color;
            }
        }

        /// <summary>
        /// Filled by CreateButton on its first call and reused for every later button; being
        /// static, it lasts for the whole session.
        /// </summary>
        private static GameObject _buttonPrefab;
        /// <summary>
        /// Null until the matching color property is first read.
        /// </summary>
        private static Color? _defaultBlueColor;
        private static Color? _defaultPurpleColor;

        public static bool ShiftPressed()
        {
            return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }

        /// <summary>
        /// Command keys count as Ctrl too, so the same shortcut works with either modifier.
        /// </summary>
        public static bool CtrlPressed()
        {
            return
                Input.GetKey(KeyCode.LeftControl) ||
                Input.GetKey(KeyCode.RightControl) ||

                Input.GetKey(KeyCode.LeftCommand) ||
                Input.GetKey(KeyCode.RightCommand);
        }

        public static bool AltPressed()
        {
            return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
        }

        /// <summary>
        /// Finds or adds a RectTransform, then resets scale to one, local position to the origin
        /// and the pivot to the middle.
        /// </summary>
        public static void AlignCenter(GameObject go)
        {
            var rtt = Util.FindOrAddComponent<RectTransform>(go);
            rtt.anchoredPosition = new Vector2(0.5f, 0.5f);
            rtt.anchorMax = new Vector2(0f, 1f);
            rtt.anchorMin = new Vector2(1f, 0f);
            rtt.localScale = Vector3.one;
            rtt.localPosition = new Vector3(0f, 0f, 0f);
            rtt.pivot = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// Pins both anchors to the left edge at half height and puts the pivot at the bottom-left
        /// corner, with unit scale and zero local position.
        /// </summary>
        public static void AlignTopLeft(GameObject go)
        {
            var rtt = Util.FindOrAddComponent<RectTransform>(go);
            rtt.anchoredPosition = new Vector2(0f, 0f);
            rtt.anchorMax = new Vector2(0f, 0.5f);
            rtt.anchorMin = new Vector2(0f, 0.5f);
            rtt.localScale = Vector3.one;
            rtt.localPosition = new Vector3(0f, 0f, 0f);
            rtt.pivot = new Vector2(0.0f, 0.0f);
        }

        /// <summary>
        /// Gives equal padding on all four sides; for example, 5 yields left, right, top and bottom
        /// of 5.
        /// </summary>
        public static RectOffset MakePadding(int value)
        {
            return new RectOffset(value, value, value, value);
        }

        /// <summary>
        /// Produces an unparented, transparent, horizontal panel with no padding.
        /// </summary>
        public static GameObject CreatePanel(string name)
        {
            return CreatePanel(name, null, TransparentColor, UIElementPanelType.HorizontalGroup, 0);
        }

        public static GameObject CreatePanel(GameObject parent, string name, Color bgColor, UIElementPanelType panelType = UIElementPanelType.HorizontalGroup)
        {
            return CreatePanel(name, parent, bgColor, panelType, 0);
        }

        /// <summary>
        /// Uses the default blue background.
        /// </summary>
        public static GameObject CreatePanel(GameObject parent, string name, UIElementPanelType panelType, int paddingValue)
        {
            return CreatePanel(name, parent, DefaultBlueColor, panelType, paddingValue);
        }

        /// <summary>
        /// Convenience overload for Transform parents; parent must be non-null because its
        /// gameObject is read.
        /// </summary>
        public static GameObject CreatePanel(Transform parent, string name, Color bgColor, UIElementPanelType panelType = UIElementPanelType.HorizontalGroup, int paddingValue= 0)
        {
            return CreatePanel(name, parent.gameObject, bgColor, panelType, paddingValue);
        }

        /// <summary>
        /// Create Panel for storing other elements
        /// </summary>
        /// <param name="name">Name of the panel</param>
        /// <param name="parent">Parent object</param>
        /// <param name="bgColor">Background color</param>
        /// <param name="panelType">Type of layout for panel</param>
        /// <param name="paddingValue">padding value</param>
        public static GameObject CreatePanel(string name, GameObject parent, Color bgColor, UIElementPanelType panelType = UIElementPanelType.HorizontalGroup, int paddingValue = 0)
        {
            // A fresh panel object with an Image component, whose color is overwritten on the next
            // lines.
            GameObject panel = DefaultControls.CreatePanel(_uiResources);
            panel.name = name;
            panel.GetComponent<Image>().color = bgColor;

            // With a parent, SetParentAndLayer gives the panel the parent's layer. Without one it
            // returns true, and the whole panel tree is moved to the UI layer instead.
            if(SetParentAndLayer(panel, parent))
                SetLayerRecursively(panel, LayerMask.NameToLayer("UI"));
            
            // SingleElement matches no case, so such a panel gets no layout group and no padding.
            switch (panelType)
            {
                case UIElementPanelType.VerticalGroup:
                {
                    Util.FindOrAddComponent<VerticalLayoutGroup>(panel).padding = MakePadding(paddingValue);
                    break;
                }
                case UIElementPanelType.HorizontalGroup:
                {
                    Util.FindOrAddComponent<HorizontalLayoutGroup>(panel).padding = MakePadding(paddingValue);
                    break;
                }
            }

            return panel;
        }

        /// <summary>
        /// Returns true only when parent is null, meaning nothing was done and the caller must set
        /// a layer itself. Otherwise it attaches child while keeping its local transform values,
        /// copies the parent's layer onto the child's whole subtree and returns false.
        /// </summary>
        public static bool SetParentAndLayer(GameObject child, GameObject parent)
        {
            if (parent == null) return true;

            child.transform.SetParent(parent.transform, false);
            SetLayerRecursively(child, parent.layer);

            return false;
        }

        /// <summary>
        /// Depth-first: sets this object's layer, then recurses into each child, so the whole
        /// hierarchy ends on one layer.
        /// </summary>
        public static void SetLayerRecursively(GameObject go, int layer)
        {
            go.layer = layer;
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
                SetLayerRecursively(t.GetChild(i).gameObject, layer);
        }

        /// <summary>
        /// Parent must be non-null. Without a sprite the image is filled with the purple theme
        /// color instead; the result is then centered through AlignCenter.
        /// </summary>
        public static Image CreateImage(GameObject parent, Sprite sprite, string name)
        {
            var imageObj = DefaultControls.CreateImage(_uiResources);
            imageObj.transform.SetParent(parent.transform, false);
            imageObj.name = name;

            var image = imageObj.GetComponent<Image>();
            if (sprite != null)
            {
                image.sprite = sprite;
            }
            else
            {
                image.color = DefaultPurpleColor;
            }

            AlignCenter(imageObj);
            return image;
        }

        /// <summary>
        /// Create button from prefab
        /// </summary>
        public static KButton CreateButton(GameObject parent, string name, string text, int width = 32, int height = 32)
        {
            // The first call opens a confirm dialog only to read its private confirmButton field
            // by reflection. It then deactivates the dialog and destroys the dialog component,
            // keeping the button object as the prefab for this and every later call.
            if (_buttonPrefab == null)
            {
                var dialog = (ConfirmDialogScreen) KScreenManager.Instance.StartScreen(ScreenPrefabs.Instance.ConfirmDialogScreen.gameObject, null);
                _buttonPrefab = (GameObject) AccessTools.Field(dialog.GetType(), "confirmButton").GetValue(dialog);

                dialog.Deactivate();
                UnityEngine.Object.Destroy(dialog);
            }

            // Clones the prefab as an active child of parent; the label is the LocText on the
            // button's first child.
            var button = Util.KInstantiateUI(_buttonPrefab, parent, true);
            button.gameObject.name = name;

            button.GetComponent<KButton>().transform.GetChild(0).GetComponent<LocText>().text = text;

            // Setting both min and preferred sizes on the LayoutElement, plus sizeDelta, keeps the
            // button at width by height whether or not a layout group controls it; the defaults
            // give 32 by 32.
            button.GetComponent<LayoutElement>().minWidth = width;
            button.GetComponent<LayoutElement>().preferredWidth = width;
            button.GetComponent<LayoutElement>().minHeight = height;
            button.GetComponent<LayoutElement>().preferredHeight = height;

            Util.rectTransform(button).sizeDelta = new Vector2(width, height);

            return button.GetComponent<KButton>();
        }
        
        /// <summary>
        /// Opens a confirm dialog on the global canvas with the title, the text and the game's Done
        /// label on its button. The screen is returned so callers can keep or close it.
        /// </summary>
        public static ConfirmDialogScreen ShowDialog(string title, string text)
        {
            var screen = (ConfirmDialogScreen) KScreenManager.Instance.StartScreen(ScreenPrefabs.Instance.ConfirmDialogScreen.gameObject, Global.Instance.globalCanvas);
            screen.PopupConfirmDialog(text, null, null, text, null, title, STRINGS.UI.FRONTEND.DONE_BUTTON.text, null, null, true);

            return screen;
        }
        /// <summary>
        /// Passes the current localized text of each LocString.
        /// </summary>
        public static void ShowDialog(LocString title, LocString text)
        {
            ShowDialog(title.text, text.text);
        }

        /// <summary>
        /// Walks up the directory tree until a folder named exactly directoryName is found, then
        /// returns its full path. For example, an existing path ending in mods/Local/MyMod searched
        /// for Local returns the path ending in mods/Local. Returns an empty string for a null or
        /// empty path, for a path that does not exist, or when the root is reached without a match.
        /// </summary>
        public static string GetRootPath(string path, string directoryName)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            if (!Directory.Exists(path)) return string.Empty;

            var dirInfo = new DirectoryInfo(path);
            if (dirInfo.Name == directoryName) return dirInfo.FullName;

            if (dirInfo.Parent == null) return string.Empty;

            return GetRootPath(dirInfo.Parent.FullName, directoryName);
        }

        /// <summary>
        /// Out-of-range cells, and cells whose lower neighbour is invalid, give false; otherwise
        /// the result is true only when the cell below is solid.
        /// </summary>
        public static bool HaveFloorBelow(int cell)
        {
            if (!Grid.IsValidCell(cell)) return false;

            var below = Grid.GetCellInDirection(cell, Direction.Down);

            return Grid.IsValidCell(below) && Grid.IsSolidCell(below);
        }

        /// <summary>
        /// Converts the object's position to a cell, then checks the cell directly beneath it for
        /// validity and solidity.
        /// </summary>
        public static bool HaveFloorBelow(GameObject gameObject)
        {
            var cell = Grid.PosToCell(gameObject);
            var below = Grid.GetCellInDirection(cell, Direction.Down);

            return Grid.IsValidCell(below) && Grid.IsSolidCell(below);
        }
    }
    
}
