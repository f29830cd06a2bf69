/*
 * Harmony prefix on PrebuildTool.Activate that only logs a header plus the building name and
 * requirements state before the original runs.
 */
using HarmonyLib;

namespace LorriTia.FavoriteResources.Patches
{
    [HarmonyPatch(typeof(PrebuildTool), "Activate")]
    internal class PrebuildTool_Activate
    {
        private static void Prefix(BuildingDef def, PlanScreen.RequirementsState reqState)
        {
            Logger.Header($"{nameof(PrebuildTool_Activate)}");
            Logger.Print($"Building: {def.Name} state: {reqState}");
        }
    }
}
