/*
 * Picks the translation set for the game's current language. It reads the game's private static
 * sLocale through reflection and builds at most one translation object per language code.
 */
using System.Collections.Generic;
using HarmonyLib;
using LorriTia.FirstPass;

namespace LorriTia
{
    public class LanguageSelection
    {
        private static readonly Dictionary<string, ITranslation> _cache = new Dictionary<string, ITranslation>();

        private static Localization.Locale _locale;

        public static ITranslation Get()
        {
            // The lookup repeats on each call until a locale is found, after which the found
            // locale is kept.
            if (_locale == null)
            {
                _locale = (Localization.Locale) AccessTools.Field(typeof(Localization), "sLocale").GetValue(null);

                if (_locale != null)
                    Logger.Print($"found locale: {_locale.Lang} {_locale.FontName} {_locale.Code}");
            }

            if (_locale == null)
            {
                // Before any locale is known, English is returned.
                return _cache.TryGetValue("en", out var result) ? result : _cache["en"] = new TranslationEn();
            }

            // Only Russian maps to its own translation; every other language falls back to
            // English.
            switch (_locale.Lang)
            {
                case Localization.Language.Russian:
                    return _cache.TryGetValue("ru", out var ru) ? ru : _cache["ru"] = new TranslationRu();
                default:
                    return _cache.TryGetValue("en", out var en) ? en : _cache["en"] = new TranslationEn();
            }
        }
    }
}
