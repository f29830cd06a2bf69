/*
 * After the game destroys its instances, destroys the favorites panel and clears all favorites
 * state, so a later screen activation builds everything afresh.
 */
using HarmonyLib;
using Object = UnityEngine.Object;

namespace LorriTia.FavoriteResources
{
    [HarmonyPatch(typeof(Game), "DestroyInstances")]
    internal class Game_DestroyInstances
    {
        private static void Postfix()
        {
            Logger.Header(nameof(Game_DestroyInstances));

            if (FavoriteResources.ContainerPanel != null)
                Object.Destroy(FavoriteResources.ContainerPanel);
            FavoriteResources.CleanUp();
        }
    }
}
