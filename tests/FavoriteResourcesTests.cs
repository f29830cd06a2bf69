/*
 * Drives the game through Play with typed actions and checks the favourite-resources panel by
 * reading the text that show prints for each object path. A typical run loads a world, discovers
 * resources into categories, opens the resources screen, runs a frame so the list exists, then
 * clicks a category's plus button to pin its resource. Assertions read row names, button labels,
 * icon sizes, colours and quantities from the printed lines, and some also read the saved list in
 * Configuration<Settings>. Tests that change UpdateRate or ShowBackground set them before the load
 * that the check depends on.
 */
using System.Linq;
using System.Text.RegularExpressions;
using LorriTia;
using LorriTia.FavoriteResources;
using Xunit;

public class FavoriteResourcesTests : GameTest
{
    /// <summary>
    /// Show prints each object as its path, two spaces, then its text in quotes, so this picks the
    /// name of every ResourceEntry row in print order; a line ending ResourceEntry/NameLabel
    /// "Copper" yields Copper.
    /// </summary>
    private static string[] PanelNames(string shown) =>
        Regex.Matches(shown, "ResourceEntry/NameLabel  \"(\\w+)\"").Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public void PlusPinsMinusUnpinsAndPinningAgainMovesTheRowToTheBottom()
    {
        Play("load", "discover Metal Copper 500", "discover Edible Meal 1200", "discover Egg HatchEgg 3", "open resources", "frame",
            $"click {PlusOf("Metal")}", $"click {PlusOf("Edible")}", $"click {PlusOf("Egg")}", "frame");
        // Rows follow pin order, and pinning turns that category's button text from + to -.
        Assert.Equal(new[] { "Copper", "Meal", "HatchEgg" }, PanelNames(Play($"show {Favorites}")));
        Assert.Contains($"{PlusOf("Metal")}/Text  \"-\"", Play($"show {PlusOf("Metal")}"));

        // Unpinning removes the row at once and drops the name from the saved list.
        Play($"click {PlusOf("Metal")}");
        Assert.Equal(new[] { "Meal", "HatchEgg" }, PanelNames(Play($"show {Favorites}")));
        Assert.Contains("\"+\"", Play($"show {PlusOf("Metal")}"));
        Assert.Equal(new[] { "Meal", "HatchEgg" }, Configuration<Settings>.Instance.FavoriteResources);

        // A resource pinned again is appended after the ones still pinned, not put back in its old
        // place.
        Play($"click {PlusOf("Metal")}", "frame");
        Assert.Equal(new[] { "Meal", "HatchEgg", "Copper" }, PanelNames(Play($"show {Favorites}")));
    }

    [Fact]
    public void PinningBeforeTheFirstRefreshMakesOneRow()
    {
        Configuration<Settings>.Instance.UpdateRate = 50;
        // UpdateRate 50 with a 60 ms wait lets a refresh fall due; the pin clicked before any
        // frame must still give a single Copper row.
        Play("load", "discover Metal Copper 500", "open resources", $"click {PlusOf("Metal")}", "wait 60", "frame", "frame");

        Assert.Equal(new[] { "Copper" }, PanelNames(Play($"show {Favorites}")));
    }

    [Fact]
    public void PanelIsBuiltOncePerScreenWithTheBackgroundSetting()
    {
        Configuration<Settings>.Instance.ShowBackground = true;
        // Opening the screen twice must not add a second panel.
        var shown = Play("load", "open resources", "open resources", $"show {Resources}");
        Assert.Single(Regex.Matches(shown, "FavoriteResourcesContainer  "));
        // With the background on, the panel's image is #303443FF; with it off it is transparent
        // white, checked after quit and load in a new world.
        Assert.Contains($"{Favorites}  color=#303443FF", shown);

        Configuration<Settings>.Instance.ShowBackground = false;
        Assert.Contains($"{Favorites}  color=#FFFFFF00", Play("quit", "load", "open resources", $"show {Favorites}"));
    }

    [Fact]
    public void RowsSizeIconsByShapeAndShowAmountsInTheirCategorysUnit()
    {
        Play("load", "discover Metal Copper 500", "discover Edible Meal 1200 64x32", "discover Egg HatchEgg 3 20x40", "discover Miscellaneous Dirt 7 40x30",
            "open resources", "frame", $"click {PlusOf("Metal")}", $"click {PlusOf("Edible")}", $"click {PlusOf("Egg")}", $"click {PlusOf("Miscellaneous")}", "frame");
        var rows = Play($"show {Favorites}").Split('\n');

        // Rows after the first are named EntryContainer#2, #3 and so on, because Active numbers
        // objects of the same name; size= is printed only where an icon is not 100x100.
        string Icon(int row) => Regex.Match(rows.First(l => l.Contains($"EntryContainer{(row == 1 ? "" : "#" + row)}/ImageHolder/ResourceIcon")), "size=(\\S+)").Groups[1].Value;
        // Copper at the default 32x32 gives 20x20, while the wide, tall and 4:3 icons keep their
        // shape.
        Assert.Equal(new[] { "20x20", "27x14", "17x33", "21x16" }, new[] { Icon(1), Icon(2), Icon(3), Icon(4) });
        var amounts = rows.Where(l => l.Contains("QuantityLabel")).Select(l => Regex.Match(l, "\"(.*)\"").Groups[1].Value);
        // Metal and Miscellaneous show kg, Edible kcal, and Egg a bare count.
        Assert.Equal(new[] { "500 kg", "1200 kcal", "3", "7 kg" }, amounts);
        Assert.Contains("tooltip=\"Click when holding <b>SHIFT</b> to remove from favorite resources\"", rows.First(l => l.Contains("ResourceIcon")));
    }

    [Fact]
    public void AmountsRefreshOnlyOnceTheRateHasPassed()
    {
        Configuration<Settings>.Instance.UpdateRate = 200;
        // With UpdateRate 200, the 250 ms wait lets the first refresh show 500 kg; the frame right
        // after amount Copper 900 comes too soon, so 500 kg stays until another 250 ms have
        // passed.
        Play("load", "discover Metal Copper 500", "open resources", "frame", $"click {PlusOf("Metal")}", "wait 250", "frame", "amount Copper 900", "frame");
        const string quantity = Favorites + "/EntryContainer/ResourceEntry/QuantityLabel";

        Assert.Contains("\"500 kg\"", Play($"show {quantity}"));
        Assert.Contains("\"900 kg\"", Play("wait 250", "frame", $"show {quantity}"));
    }

    [Fact]
    public void ShiftClickOnTheIconUnpinsAndAPlainClickDoesNothing()
    {
        const string icon = Favorites + "/EntryContainer/ImageHolder/ResourceIcon";
        Play("load", "discover Metal Copper 500", "open resources", "frame", $"click {PlusOf("Metal")}", "frame", $"click {icon}");
        // A plain click on the icon keeps the row.
        Assert.Equal(new[] { "Copper" }, PanelNames(Play($"show {Favorites}")));

        // With shift held the same click unpins: the row goes, the saved list empties and the
        // button shows + again.
        Play("hold shift", $"click {icon}");
        Assert.Empty(PanelNames(Play($"show {Favorites}")));
        Assert.Empty(Configuration<Settings>.Instance.FavoriteResources);
        Assert.Contains("\"+\"", Play($"show {PlusOf("Metal")}"));
    }

    [Fact]
    public void PinningAgainThroughAStaleListButtonLeavesOneRow()
    {
        Play("load", "discover Metal Copper 500", "open resources", "frame", $"click {PlusOf("Metal")}", "frame");
        // The resource list is rebuilt: its "+" button is gone, and Copper is discovered in another category.
        UnityEngine.Object.Destroy(ResourceCategoryScreen.Instance.gameObject.FindChildWithName("FavoriteResourceButton"));
        Play("discover Edible Copper 500", "frame");
        // The panel must still show Copper once.
        Assert.Equal(new[] { "Copper" }, PanelNames(Play($"show {Favorites}")));
    }

    [Fact]
    public void SavedFavoritesComeBackAfterReloadAndWhenDiscoveredLater()
    {
        Configuration<Settings>.Instance.UpdateRate = 50;
        Play("load", "discover Metal Copper 500", "discover Egg HatchEgg 3", "open resources", "frame", $"click {PlusOf("Metal")}", $"click {PlusOf("Egg")}", "frame", "quit");

        // A new world with Copper restores the saved favourites: Copper gets its row and Metal's
        // button reads -, while HatchEgg, not yet discovered, has no row.
        Play("load", "discover Metal Copper 20", "open resources", "wait 60", "frame", "frame");
        Assert.Equal(new[] { "Copper" }, PanelNames(Play($"show {Favorites}")));
        Assert.Contains("\"-\"", Play($"show {PlusOf("Metal")}"));

        // HatchEgg gets its row once discovered, after Copper.
        Play("discover Egg HatchEgg 4", "frame");
        Assert.Equal(new[] { "Copper", "HatchEgg" }, PanelNames(Play($"show {Favorites}")));

        // Left while Copper waits to be built; the next world, without Copper, still loads HatchEgg.
        Play("quit", "load", "discover Metal Copper 20", "open resources", "wait 60", "frame", "quit",
            "load", "discover Egg HatchEgg 4", "open resources", "wait 60", "frame", "frame");
        Assert.Equal(new[] { "HatchEgg" }, PanelNames(Play($"show {Favorites}")));
    }
}
