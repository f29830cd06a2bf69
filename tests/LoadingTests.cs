/*
 * Checks that both mods load in order, that the favourites mod reports its name, id and settings
 * type, and that a separate game process shows the resource screen with the mod's plus button on
 * each entry.
 */
using System.Linq;
using LorriTia;
using Xunit;

public class LoadingTests : GameTest
{
    [Fact]
    public void BothModsLoadAndFavoriteResourcesInitializes()
    {
        Assert.Equal(new[] { "FavoriteResources", "ScheduleShift" }, Global.Instance.modManager.mods.Select(m => m.label.id));
        Assert.Equal("Favorite Resources", ModInfo.Name);
        Assert.Equal("FavoriteResources", ModInfo.Id);
        Assert.IsType<LorriTia.FavoriteResources.Settings>(ModInfo.Settings);
    }

    [Fact]
    public void StartShowsTheResourceScreenAndEndsWithItsInput()
    {
        // The new process reads its own copy of the mods. Nothing has been starred yet, so the
        // favourites container is shown with no children.
        var shown = Start(CopyMods(), "load", "discover Metal Copper 500", "open resources", "frame", "show");

        Assert.Contains("Version: 1.0.0.0 initialized", shown);
        Assert.Contains("Game_OnSpawn", shown);
        Assert.Contains($"{Resources}/HideTarget/Metal/EntryContainer/ResourceEntryContainer/ResourceEntry/NameLabel  \"Copper\"", shown);
        Assert.Contains($"{PlusOf("Metal")}/Text  \"+\"", shown);
        Assert.Contains($"{Favorites}  color=#FFFFFF00", shown);
        Assert.DoesNotContain($"{Favorites}/", shown);
    }
}
