/*
 * Holds the default English strings for the shared settings UI labels. Each nested static class is
 * named after a member of LorriTia.ITranslation and pairs a NAME with a DESCRIPTION LocString.
 */
namespace LorriTia
{
    public static class TranslationBase
    {
        public static class CONFIG
        {
            public static LocString NAME = "Config";
            public static LocString DESCRIPTION = "";
        }
        
        public static class SAVE
        {
            public static LocString NAME = "Save";
            public static LocString DESCRIPTION = "";
        }
        
        public static class MOD_SETTINGS
        {
            public static LocString NAME = "Mod Settings";
            public static LocString DESCRIPTION = "";
        }

        public static class NUMERIC_UP_DOWN
        {
            public static LocString NAME = "";
            /// <summary>
            /// The newline splits this tooltip across two lines.
            /// </summary>
            public static LocString DESCRIPTION = "Hold Shift to alter value for 10 at once\nHold Shift+Ctrl to alter value for 100 at once";
        }
    }
}
