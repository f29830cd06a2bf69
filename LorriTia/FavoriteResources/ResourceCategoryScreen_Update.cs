/*
 * Drives FavoriteResources.Update from every call of the resource screen's Update, skipping it
 * until the world inventory exists.
 */
using HarmonyLib;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace LorriTia.FavoriteResources
{
    [HarmonyPatch(typeof(ResourceCategoryScreen), "Update")]
    internal class ResourceCategoryScreen_Update
    {
        private static void Postfix()
        {
            if (WorldInventory.Instance == null) return;

            FavoriteResources.Update();
        }
    }
}
