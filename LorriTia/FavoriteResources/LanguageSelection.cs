/*
 * Chooses the translation for the current language and caches one instance per language. Get reads
 * the game's private static locale field by reflection and keeps it once found. Russian gets
 * TranslationRu; every other language, and a missing locale, gets TranslationEn. Both translation
 * classes build a new LocalizeText on every property read.
 */
using HarmonyLib;
using System.Collections.Generic;

namespace LorriTia.FavoriteResources
{
    public class LanguageSelection
    {
        private static readonly Dictionary<string, ITranslation> _cache = new Dictionary<string, ITranslation>();
        private static Localization.Locale _locale;

        public static ITranslation Get()
        {
            // Retried on each call while null, so a locale set later is still found. Once found it
            // is never read again, so a later language change is not picked up.
            if (_locale == null)
            {
                _locale = AccessTools.Field(typeof(Localization), "sLocale").GetValue(null) as Localization.Locale;
                if (_locale != null)
                    Logger.Print($"found locale: {_locale.Lang} {_locale.FontName} {_locale.Code}");
            }

            // Each language key gets one instance, created on first use and then reused.
            if (_locale == null)
                return _cache.TryGetValue("en", out var t) ? t : _cache["en"] = new TranslationEn();

            switch (_locale.Lang)
            {
                case Localization.Language.Russian:
                    return _cache.TryGetValue("ru", out var ru) ? ru : _cache["ru"] = new TranslationRu();
                default:
                    return _cache.TryGetValue("en", out var en) ? en : _cache["en"] = new TranslationEn();
            }
        }
    }

    public class TranslationEn : ITranslation
    {
        /// <summary>
        /// English texts come from TranslationBase. The Russian class supplies its own literals,
        /// keeping the {0} placeholder that the row tooltip fills with the Shift hotkey.
        /// </summary>
        public LocalizeText SHORTCUT_REMOVE => new LocalizeText(TranslationBase.SHORTCUT_REMOVE.NAME, TranslationBase.SHORTCUT_REMOVE.DESCRIPTION);
        public LocalizeText UPDATE_RATE => new LocalizeText(TranslationBase.UPDATE_RATE.NAME, TranslationBase.UPDATE_RATE.DESCRIPTION);
        public LocalizeText UPDATE_RATE_METRIC => new LocalizeText(TranslationBase.UPDATE_RATE_METRIC.NAME, TranslationBase.UPDATE_RATE_METRIC.DESCRIPTION);
        public LocalizeText SHOW_BACKGROUND => new LocalizeText(TranslationBase.SHOW_BACKGROUND.NAME, TranslationBase.SHOW_BACKGROUND.DESCRIPTION);
    }

    public class TranslationRu : ITranslation
    {
        public LocalizeText SHORTCUT_REMOVE => new LocalizeText("Нажмите, удерживая {0}, чтобы удалить из любимых ресурсов", "");
        public LocalizeText UPDATE_RATE_METRIC => new LocalizeText("мс", "миллисекунды");
        public LocalizeText SHOW_BACKGROUND => new LocalizeText("Показывать бекграунд", "Если включено, будет отображать бекграунд под любимыми ресурсами");
        public LocalizeText UPDATE_RATE => new LocalizeText("Частота обновления любимых ресурсов", "Как часто в миллисекундах, будет обновляться состояние любимых ресурсов");
    }
}
