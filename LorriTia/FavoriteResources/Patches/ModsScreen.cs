/*
 * Holds two Harmony postfixes. The first runs after the game spawns and hands off to
 * ModInfo.ApplyConfiguration. The second runs after the mods screen activates. It finds the entry
 * belonging to this mod, matching first on ModInfo.Id and then on the title text, and clones that
 * entry's manage button into a settings button. Clicking the new button opens the configuration
 * dialog through ModInfo.ScreenManager. The postfix can run on every activation, so the button is
 * registered in the entry's HierarchyReferences and later passes skip entries that already have
 * it.
 */
using System.Linq;
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;

namespace LorriTia.FavoriteResources.Patches
{
    [HarmonyPatch(typeof(Game), "OnSpawn")]
    internal class Game_OnSpawn
    {
        private static void Postfix()
        {
            Logger.Print($"{nameof(Game_OnSpawn)}");
            ModInfo.ApplyConfiguration();
        }
    }

    [HarmonyPatch(typeof(ModsScreen), "OnActivate")]
    internal class ModsScreen_OnActivate
    {
        /// <summary>
        /// Harmony fills ___entryParent with the screen's private entryParent field and __instance
        /// with the screen itself, the parent being the container whose children are the listed mod
        /// entries.
        /// </summary>
        private static void Postfix(Transform ___entryParent, ModsScreen __instance)
        {
            if (!ModInfo.ScreenManager.ShowConfig)
                return;

            Logger.Print($"{nameof(ModsScreen_OnActivate)}");
            foreach (var mod in Global.Instance.modManager.mods)
            {
                // Only mods with loaded content and the same label id as this assembly go on to
                // the entry search.
                if (mod.available_content == 0)
                    continue;
                if (ModInfo.Id != mod.label.id)
                    continue;
                for (int i = 0; i < ___entryParent.childCount; i++)
                {
                    var t = ___entryParent.GetChild(i);
                    var d = t.GetComponent<DragMe>();
                    // Children without both components are not mod entries and are skipped.
                    if (d == null || t.GetComponent<HierarchyReferences>() == null)
                        continue;

                    var ch = t.GetComponent<HierarchyReferences>();

                    var title = ch.GetReference<LocText>("Title");
                    if (title.text != mod.label.title)
                        continue;
                    var button = ch.GetReference<KButton>("ManageButton");
                    // A previous activation already added the button, so adding another would
                    // duplicate it.
                    if (ch.Has<KButton>("SettingsButton"))
                        continue;

                    {
                        var b = Util.KInstantiateUI<KButton>(button.gameObject, button.transform.parent.gameObject, false);
                        b.name = "SettingsButton";
                        // Registering the clone under "SettingsButton" is what makes the Has check
                        // above find it next time.
                        ch.references = ch.references.Append(new ElementReference { Name = b.name, behaviour = b }).ToArray();
                        b.transform.GetChild(0).GetComponent<LocText>().text = LorriTia.LanguageSelection.Get().CONFIG.NAME;
                        b.GetComponent<LayoutElement>().minWidth = 65;
                        b.gameObject.SetActive(true);
                        // Placing the clone one slot before the manage button puts it to that
                        // button's left.
                        b.transform.SetSiblingIndex(button.transform.GetSiblingIndex() - 1);
                        b.onClick += () => { ModInfo.ScreenManager.OpenConfig(mod, __instance.gameObject, b.gameObject); };
                    }
                }
            }
        }
    }
}
