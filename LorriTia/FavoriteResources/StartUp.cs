/*
 * Entry point that registers Settings and the row-building callback with ModInfo. The callback
 * later fills the settings dialog.
 */
namespace LorriTia.FavoriteResources
{
    public static class StartUp
    {
        public static void OnLoad()
        {
            ModInfo.Initialize<Settings>(OnShowConfig);
        }

        internal static void OnShowConfig()
        {
            // The string arguments are Settings property names, which ModScreenManager passes to
            // Configuration<T>.GetValue and SetValue.
            ModInfo.ScreenManager.CreateUpDown(LanguageSelection.Get().UPDATE_RATE, LanguageSelection.Get().UPDATE_RATE_METRIC, "UpdateRate");
            ModInfo.ScreenManager.CreateCheckbox(LanguageSelection.Get().SHOW_BACKGROUND, "ShowBackground");
        }
    }
}
