/*
 * Declares the localized labels that the favorite resources settings read, one per entry.
 */
namespace LorriTia.FavoriteResources
{
    public interface ITranslation
    {
        LocalizeText SHORTCUT_REMOVE { get; }
        LocalizeText UPDATE_RATE { get; }
        LocalizeText UPDATE_RATE_METRIC { get; }
        LocalizeText SHOW_BACKGROUND { get; }
    }
}
