/*
 * Holds the default English strings for the favorite resources settings. Each nested static class
 * is named after a member of the ITranslation interface in this namespace and pairs a NAME with a
 * DESCRIPTION. Both are public, non-readonly LocString fields.
 */
namespace LorriTia.FavoriteResources
{
    public static class TranslationBase
    {
        public static class SHORTCUT_REMOVE
        {
            /// <summary>
            /// {0} is a composite-format placeholder, so this text has to go through string
            /// formatting with the modifier key before it is shown.
            /// </summary>
            public static LocString NAME = "Click when holding {0} to remove from favorite resources";
            public static LocString DESCRIPTION = "";
        }

        public static class UPDATE_RATE
        {
            public static LocString NAME = "Update rate for favorite resources";
            public static LocString DESCRIPTION = "How often values of favorite resources will be updated (milliseconds)";
        }

        public static class UPDATE_RATE_METRIC
        {
            public static LocString NAME = "ms";
            public static LocString DESCRIPTION = "milliseconds";
        }

        public static class SHOW_BACKGROUND
        {
            public static LocString NAME = "Show Background";
            public static LocString DESCRIPTION = "If enabled, will show background under favorite resources";
        }
    }
}
