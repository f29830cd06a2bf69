/*
 * Builds and drives the mod's settings dialog from the game's confirm-dialog prefab. OpenConfig
 * creates the dialog, retitles it, turns the confirm button into Save and removes the cancel and
 * extra buttons. It then records the content layout and runs the configuration callback. That
 * callback calls CreateCheckbox and CreateUpDown, which clone the audio options' focus-loss toggle
 * row into the layout. Each row reads and writes its value by property name through
 * Configuration<T> and saves after every change. The Create methods depend on _layout and
 * _confirmButton, so they only work during or after OpenConfig.
 */
using System;
using HarmonyLib;
using LorriTia.FirstPass;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTia
{
    public class ModScreenManager<T> : IModScreenManager where T : IConfiguration, new()
    {
        /// <summary>
        /// Callback given to the constructor and run on every OpenConfig to add the rows.
        /// </summary>
        private readonly Action _configButtons;
        /// <summary>
        /// Content area of the current dialog, taken from its second child; new rows are parented
        /// here.
        /// </summary>
        private VerticalLayoutGroup _layout;
        /// <summary>
        /// Save button of the current dialog. CreateUpDown also clones it as the template for its
        /// minus and plus buttons.
        /// </summary>
        private GameObject _confirmButton;
        /// <summary>
        /// Sibling slot for the next created row, so rows keep their creation order at the top of
        /// the layout. Each opening starts again at 0.
        /// </summary>
        private int _index;

        public ModScreenManager(Action configButtons)
        {
            _configButtons = configButtons;
        }

        /// <summary>
        /// The mods-screen postfix reads this to decide whether to add a settings button at all.
        /// </summary>
        public bool ShowConfig => Configuration<T>.Instance.ShowConfig;

        /// <summary>
        /// Virtual so a subclass can build rows differently. If the callback is null, no rows are
        /// added.
        /// </summary>
        protected virtual void AddButtons()
        {
            _configButtons?.Invoke();
        }

        public void OpenConfig(KMod.Mod mod, GameObject owner, GameObject button)
        {
            // Any exception, such as a reflected field not being found, is logged and not rethrown
            // to the click handler that opened the dialog.
            try
            {
                //make basic screen
                var screen = (ConfirmDialogScreen) KScreenManager.Instance.StartScreen(ScreenPrefabs.Instance.ConfirmDialogScreen.gameObject);
                //change window name
                screen.name = "ModSettings";
                // The dialog's title, message and button fields are private, so each one is read
                // through Harmony's AccessTools.
                var titleText = (LocText) AccessTools.Field(screen.GetType(), "titleText").GetValue(screen);
                titleText.text = LanguageSelection.Get().MOD_SETTINGS.NAME;
                titleText.text = titleText.text + " -- version" + ModInfo.Version;
                //clear message
                var popupMessage = (LocText) AccessTools.Field(screen.GetType(), "popupMessage").GetValue(screen);
                popupMessage.text = "";
                //change save button
                _confirmButton = (GameObject) AccessTools.Field(screen.GetType(), "confirmButton").GetValue(screen);
                _confirmButton.GetComponent<KButton>().transform.GetChild(0).GetComponent<LocText>().text = LanguageSelection.Get().SAVE.NAME;
                // Save hides the dialog object, destroys the screen component, then writes the
                // whole configuration.
                _confirmButton.GetComponent<KButton>().onClick += () =>
                {
                    screen.transform.gameObject.SetActive(false);
                    UnityEngine.Object.Destroy(screen);
                    Configuration<T>.Save();
                };
                _confirmButton.GetComponent<LayoutElement>().minWidth = 120;
                _confirmButton.GetComponent<LayoutElement>().minHeight = 45;
                //delete cancel button
                var cancelButton = (GameObject) AccessTools.Field(screen.GetType(), "cancelButton").GetValue(screen);
                cancelButton.SetActive(false);
                // Unity destroys objects at the end of the frame, so the button is detached first
                // to drop it from the layout right away.
                cancelButton.transform.SetParent(null);
                UnityEngine.Object.Destroy(cancelButton);
                //delete extra button
                var configurableButton = (GameObject) AccessTools.Field(screen.GetType(), "configurableButton").GetValue(screen);
                configurableButton.SetActive(false);
                configurableButton.transform.SetParent(null);
                UnityEngine.Object.Destroy(configurableButton);
                // The dialog is activated before its layout child is fetched and filled.
                screen.Activate();
                _layout = screen.transform.GetChild(1).GetComponent<VerticalLayoutGroup>();
                // RectOffset takes left, right, top, bottom, giving 30 on three sides and 10
                // below.
                _layout.padding = new RectOffset(30, 30, 30, 10);
                // Reset so the rows of this opening start at the top again.
                _index = 0;

                // Runs after _layout and _confirmButton are set, because the row builders need
                // both.
                AddButtons();

                // The dialog takes the position of the owner passed in (the mods screen) and
                // becomes a sibling of it.
                screen.transform.position = owner.transform.position;
                screen.transform.SetParent(owner.transform.parent);
                // Detaching and reattaching makes the Save button the last child of the layout,
                // below every row just added.
                _confirmButton.transform.SetParent(null);
                _confirmButton.transform.SetParent(_layout.transform);
            }
            catch (Exception e)
            {
                Logger.Print(e);
            }
        }

        /// <summary>
        /// Adds a toggle row for a bool setting. The check mark shows the stored value, and
        /// clicking the row's button flips the value through SaveSetting.
        /// </summary>
        public GameObject CreateCheckbox(LocalizeText name, string valueName)
        {
            // The focus-loss toggle prefab sits in private fields, reached by going from the
            // options screen prefab to its audio options prefab.
            var audioOptionsScreen = (AudioOptionsScreen) AccessTools.Field(typeof(OptionsMenuScreen), "audioOptionsScreenPrefab").GetValue(ScreenPrefabs.Instance.OptionsScreen);
            var prefab = (GameObject) AccessTools.Field(typeof(AudioOptionsScreen), "muteOnFocusLostToggle").GetValue(audioOptionsScreen);
            var option = Util.KInstantiateUI(prefab, _layout.gameObject, true);
            option.name = valueName + "Toggle";

            option.GetComponentInChildren<LocText>().text = name.NAME;
            option.FindOrAddComponent<ToolTip>().toolTip = name.DESCRIPTION;
            //true state
            option.GetComponent<HierarchyReferences>().GetReference("CheckMark").gameObject.SetActive(Configuration<T>.GetValue<bool>(valueName));
            //handler
            option.GetComponent<HierarchyReferences>().GetReference("Button").gameObject.GetComponent<KButton>().onClick += () => { SaveSetting(valueName, option); };
            // Rows take slots 0, 1, 2… in call order, so they sit above the layout's existing
            // children in the order they were created.
            option.transform.SetSiblingIndex(_index);
            _index++;

            return option;
        }

        /// <summary>
        /// Adds a numeric row for an int setting: label, current value, optional units label, then
        /// minus and plus buttons. It is built from the same toggle prefab with its check mark
        /// removed.
        /// </summary>
        public GameObject CreateUpDown(LocalizeText description, LocalizeText metrics, string valueName)
        {

            var audioOptionsScreen = (AudioOptionsScreen) AccessTools.Field(typeof(OptionsMenuScreen), "audioOptionsScreenPrefab").GetValue(ScreenPrefabs.Instance.OptionsScreen);
            var prefab = (GameObject) AccessTools.Field(typeof(AudioOptionsScreen), "muteOnFocusLostToggle").GetValue(audioOptionsScreen);
            var option = Util.KInstantiateUI(prefab, _layout.gameObject, true);

            option.GetComponentInChildren<LocText>().text = description.NAME;

            var locText = option.GetComponentInChildren<LocText>();
            // A tab is appended after the label text.
            locText.text = locText.text + '\t';

            option.transform.SetSiblingIndex(_index);
            _index++;

            //delete check mark
            var mark = option.transform.GetChild(0);
            mark.gameObject.SetActive(false);
            // Detaching before the deferred destroy is what lets GetChild(0) below return the
            // label and not the dying check mark.
            mark.SetParent(null);
            Util.KDestroyGameObject(mark.gameObject);

            option.GetComponent<HorizontalLayoutGroup>().spacing = 3;
            var label = option.transform.GetChild(0);
            label.SetAsFirstSibling();
            // In Unity a negative LayoutElement size means unset, so the label's width comes from
            // its text.
            label.FindOrAddComponent<LayoutElement>().minWidth = -1f;
            label.GetComponent<LayoutElement>().preferredWidth = -1;
            label.GetComponent<LocText>().autoSizeTextContainer = true;

            label.FindOrAddComponent<ToolTip>().toolTip = description.DESCRIPTION;
            // The value label keeps a reference here so both click handlers can refresh its text.
            var labelValue = AddLabel(Configuration<T>.GetValue<int>(valueName).ToString(), description.DESCRIPTION, option, Constants.POSITIVE_COLOR);

            // A null metrics argument gives a row without a units label.
            if (metrics != null)
                AddLabel(metrics.NAME, metrics.DESCRIPTION, option, Color.white);

            // add decrease and increase buttons
            var decrease = Util.KInstantiateUI(_confirmButton, option, true);
            decrease.GetComponent<KButton>().transform.GetChild(0).GetComponent<LocText>().text = "-";
            decrease.FindOrAddComponent<ToolTip>().toolTip = LanguageSelection.Get().NUMERIC_UP_DOWN.DESCRIPTION;
            decrease.GetComponent<LayoutElement>().minWidth = 32;
            decrease.GetComponent<LayoutElement>().minHeight = 32;
            decrease.GetComponent<KButton>().onClick += () =>
            {
                // The step is 100 with Shift+Ctrl, 10 with Shift and 1 otherwise; for example, a
                // Shift-click at 1000 gives 990.
                if (Tools.ShiftPressed() && Tools.CtrlPressed())
                    Configuration<T>.SetValue(valueName, Configuration<T>.GetValue<int>(valueName) - 100);
                else if (Tools.ShiftPressed())
                    Configuration<T>.SetValue(valueName, Configuration<T>.GetValue<int>(valueName) - 10);
                else
                    Configuration<T>.SetValue(valueName, Configuration<T>.GetValue<int>(valueName) - 1);
                // The label re-reads the stored value and does not use the computed number, so it
                // shows what Configuration<T> actually kept.
                labelValue.GetComponent<LocText>().text = Configuration<T>.GetValue<int>(valueName).ToString();

                Configuration<T>.Save();
            };
            // Sent to the end, which yields the order label, value, units, minus, plus.
            decrease.transform.SetAsLastSibling();

            var increase = Util.KInstantiateUI(_confirmButton, option, true);
            increase.GetComponent<KButton>().transform.GetChild(0).GetComponent<LocText>().text = "+";
            increase.FindOrAddComponent<ToolTip>().toolTip = LanguageSelection.Get().NUMERIC_UP_DOWN.DESCRIPTION;
            increase.GetComponent<LayoutElement>().minWidth = 32;
            increase.GetComponent<LayoutElement>().minHeight = 32;
            increase.GetComponent<KButton>().onClick += () =>
            {
                if (Tools.ShiftPressed() && Tools.CtrlPressed())
                    Configuration<T>.SetValue(valueName, Configuration<T>.GetValue<int>(valueName) + 100);
                else if (Tools.ShiftPressed())
                    Configuration<T>.SetValue(valueName, Configuration<T>.GetValue<int>(valueName) + 10);
                else
                    Configuration<T>.SetValue(valueName, Configuration<T>.GetValue<int>(valueName) + 1);
                labelValue.GetComponent<LocText>().text = Configuration<T>.GetValue<int>(valueName).ToString();
                Configuration<T>.Save();
            };
            increase.transform.SetAsLastSibling();

            return option;
        }

        /// <summary>
        /// Clones go's first child (the label) into go as a new last child and restyles it as a
        /// centered, size-20 colored value. Its width floor is 20 and its preferred sizes are
        /// unset.
        /// </summary>
        private static GameObject AddLabel(string text, string description, GameObject go, Color color)
        {
            var value = Util.KInstantiateUI(go.transform.GetChild(0).gameObject, go, true);
            value.name = "LabelValue";
            value.GetComponent<LocText>().text = text;
            value.GetComponent<LocText>().color = color;
            value.GetComponent<LocText>().fontSize = 20;


            value.FindOrAddComponent<ToolTip>().toolTip = description;
            value.GetComponent<LocText>().alignment = TMPro.TextAlignmentOptions.Center;
            value.transform.SetAsLastSibling();

            value.FindOrAddComponent<LayoutElement>().minWidth = 20f;
            value.GetComponent<LayoutElement>().preferredWidth = -1;
            value.GetComponent<LayoutElement>().preferredHeight = -1;

            return value;
        }

        /// <summary>
        /// Flips the stored bool, mirrors it on the row's check mark and saves; a false setting
        /// becomes true and its check mark appears.
        /// </summary>
        private void SaveSetting(string valueName, GameObject option)
        {
            Configuration<T>.SetValue(valueName, !Configuration<T>.GetValue<bool>(valueName));
            option.GetComponent<HierarchyReferences>().GetReference("CheckMark").gameObject.SetActive(Configuration<T>.GetValue<bool>(valueName));
            Configuration<T>.Save();
        }
    }
}
