/*
 * Contract for the settings screen: it opens a mod's config from a button and builds checkbox and
 * numeric up-down controls bound to a named value.
 */
using KMod;
using UnityEngine;

namespace LorriTia
{
    public interface IModScreenManager
    {
        void OpenConfig(Mod mod, GameObject owner, GameObject button);

        GameObject CreateCheckbox(LocalizeText name, string valueName);
        GameObject CreateUpDown(LocalizeText description, LocalizeText metrics, string valueName);
        bool ShowConfig { get; }
    }
}
