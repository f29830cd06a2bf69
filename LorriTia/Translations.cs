/*
 * Defines the localized text pair used on dialog rows and buttons, along with English and Russian
 * translation sets.
 */
namespace LorriTia
{
    /// <summary>
    /// Carries a label in NAME and a tooltip in DESCRIPTION. Both are built from plain strings
    /// through LocString's conversion.
    /// </summary>
    public class LocalizeText
    {
        public LocString NAME;
        public LocString DESCRIPTION;

        public LocalizeText(string name, string description)
        {
            NAME = name;
            DESCRIPTION = description;
        }
    }

    public class TranslationEn : ITranslation
    {
        /// <summary>
        /// Each English property builds a new LocalizeText from TranslationBase on every read.
        /// </summary>
        public LocalizeText CONFIG => new LocalizeText(TranslationBase.CONFIG.NAME, TranslationBase.CONFIG.DESCRIPTION);
        public LocalizeText MOD_SETTINGS => new LocalizeText(TranslationBase.MOD_SETTINGS.NAME, TranslationBase.MOD_SETTINGS.DESCRIPTION);
        public LocalizeText SAVE => new LocalizeText(TranslationBase.SAVE.NAME, TranslationBase.SAVE.DESCRIPTION);
        public LocalizeText NUMERIC_UP_DOWN => new LocalizeText(TranslationBase.NUMERIC_UP_DOWN.NAME, TranslationBase.NUMERIC_UP_DOWN.DESCRIPTION);
    }

    public class TranslationRu : ITranslation
    {
        /// <summary>
        /// The Russian entries are fixed strings, and all but one leave the description empty.
        /// </summary>
        public LocalizeText CONFIG => new LocalizeText("Конфиг", "");
        public LocalizeText MOD_SETTINGS => new LocalizeText("Настройки мода", "");
        public LocalizeText SAVE => new LocalizeText("Сохранить", "");
        /// <summary>
        /// The description explains that Shift changes the value by 10 and Shift+Ctrl by 100 per
        /// click, matching the steps in CreateUpDown.
        /// </summary>
        public LocalizeText NUMERIC_UP_DOWN => new LocalizeText("", "Зажмите Shift, чтобы изменить значение на 10 за один клик\nЗажмите Shift+Ctrl, чтобы изменить значение на 100 за один клик");
    }
}
