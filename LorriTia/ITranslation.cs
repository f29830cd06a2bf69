/*
 * Declares the shared localized labels used by the mod settings screen.
 */
namespace LorriTia
{
    public interface ITranslation
    {
        LocalizeText CONFIG { get; }
        LocalizeText MOD_SETTINGS { get; }
        LocalizeText SAVE { get; }
        LocalizeText NUMERIC_UP_DOWN { get; }
    }
}
