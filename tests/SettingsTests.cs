/*
 * Tests the favourites mod's config button and settings dialog: where the button appears, the
 * order of the rows, how the rate stepper steps, clamps and saves, the background checkbox, the
 * Russian text, and settings that persist across separate game processes. ConfigFile is
 * config.json beside the mod's assembly, which the clicks write to.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LorriTia;
using LorriTia.FavoriteResources;
using Xunit;

public class SettingsTests : GameTest
{
    private static string ConfigFile => Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "config.json");

    [Fact]
    public void ConfigButtonIsAddedOnceAndOnlyOnFavoriteResourcesRow()
    {
        // Opening the mods screen twice must still leave a single Config button, and only on the
        // first row.
        var shown = Play("load", "open mods", "open mods", "show ScreenCanvas/ModsScreen");

        Assert.Single(Regex.Matches(shown, "SettingsButton/Text  \"Config\""));
        Assert.Contains($"{ConfigButton}/Text", shown);
        Assert.DoesNotContain("Entry#2/SettingsButton", shown);
    }

    [Fact]
    public void DialogShowsRowsInOrderAndSaveLast()
    {
        void Check(string shown)
        {
            var lines = shown.Trim().Split('\n').Select(l => l.Trim()).ToList();
            Assert.Equal($"{Dialog}/Title  \"Mod Settings -- version1.0.0.0\"", lines[1]);
            // A row is a path exactly one level under Content, which gives three slashes, as in
            // ModSettings path/Content/Row.
            var rows = lines.Select(l => l.Split("  ")[0]).Where(p => p.StartsWith($"{Dialog}/Content/") && p.Count(c => c == '/') == 3);
            Assert.Equal(new[] { "MuteOnFocusLost", "ShowBackgroundToggle", "Message", "Buttons", "ConfirmButton" }, rows.Select(p => p.Split('/')[3]));
            // Every quoted label is collected in print order, so the list also fixes where the
            // stepper's minus and plus sit and that Save comes last.
            var texts = lines.Select(l => Regex.Match(l, "  \"(.*?)\"").Groups[1].Value).Where(t => t != "").ToList();
            Assert.Equal(new[] { "Mod Settings -- version1.0.0.0", "Update rate for favorite resources\\t", "1000", "ms", "-", "+", "Show Background", "Save" }, texts);
            Assert.DoesNotContain(lines, l => l.Contains("CancelButton") || l.Contains("ConfigurableButton") || l.Contains("CheckMark"));
        }

        Check(Play("load", "open mods", $"click {ConfigButton}", $"show {Dialog}"));
        // Saving and reopening must rebuild the dialog the same way, with no rows added twice.
        Check(Play($"click {Dialog}/Content/ConfirmButton", $"click {ConfigButton}", $"show {Dialog}"));
    }

    [Fact]
    public void StepsClampToTheRuleAndEachClickSaves()
    {
        // The first ConfirmButton under the stepper is the minus: 1000 steps down to 999, and
        // config.json already holds the new value.
        Play("load", "open mods", $"click {ConfigButton}", $"click {UpDown}/ConfirmButton");
        Assert.Contains($"{UpDown}/LabelValue  \"999\"", Play($"show {UpDown}"));
        Assert.Contains("\"UpdateRate\": 999", File.ReadAllText(ConfigFile));

        // With shift and ctrl both held, each click moves 100. Nine clicks take 999 to 99, the
        // next would drop below 50 so it stops at 50, and the plus, ConfirmButton#2, gives 150.
        // With only shift held the step is 10 (160), and with no key it is 1 (161).
        Play("hold shift", "hold ctrl");
        for (var i = 0; i < 9; i++) Play($"click {UpDown}/ConfirmButton");
        Assert.Contains("LabelValue  \"99\"", Play($"show {UpDown}"));
        Assert.Contains("LabelValue  \"50\"", Play($"click {UpDown}/ConfirmButton", $"show {UpDown}"));
        Assert.Contains("LabelValue  \"150\"", Play($"click {UpDown}/ConfirmButton#2", $"show {UpDown}"));
        Assert.Contains("LabelValue  \"160\"", Play("release ctrl", $"click {UpDown}/ConfirmButton#2", $"show {UpDown}"));
        Assert.Contains("LabelValue  \"161\"", Play("release shift", $"click {UpDown}/ConfirmButton#2", $"show {UpDown}"));
        Assert.Equal(161, Configuration<Settings>.Instance.UpdateRate);

        // SetValue clamps as well: 9000 is stored as 5000, the top of the range.
        Configuration<Settings>.SetValue("UpdateRate", 9000);
        Assert.Equal(5000, Configuration<Settings>.GetValue<int>("UpdateRate"));
    }

    [Fact]
    public void CheckboxFlipsShowBackgroundAndSaveCloses()
    {
        // The reset left ShowBackground false, so one click turns it on, shows the check mark and
        // writes true. A second click turns it back off.
        Play("load", "open mods", $"click {ConfigButton}", $"click {CheckBox}");
        Assert.Contains($"{CheckBox}/CheckMark", Play($"show {CheckBox}"));
        Assert.Contains("\"ShowBackground\": true", File.ReadAllText(ConfigFile));
        Assert.DoesNotContain("CheckMark", Play($"click {CheckBox}", $"show {CheckBox}"));
        Assert.False(Configuration<Settings>.Instance.ShowBackground);

        // Save closes the dialog, so it is gone from the canvas.
        Assert.DoesNotContain("ModSettings", Play($"click {Dialog}/Content/ConfirmButton", "show ScreenCanvas"));
    }

    [Fact]
    public void SettingsStartAtDefaultsAndLastAcrossStarts()
    {
        // Both processes use one copy of the mods, so the second reads the config.json the first
        // wrote. The first shows the dialog before changing anything, which is why it prints 1000
        // and no check mark.
        var mods = CopyMods();
        var first = Start(mods, "load", "open mods", $"click {ConfigButton}", $"show {Dialog}", $"click {UpDown}/ConfirmButton", $"click {CheckBox}",
            "discover Metal Copper 5", "open resources", $"click {PlusOf("Metal")}");
        Assert.Contains("LabelValue  \"1000\"", first);
        Assert.DoesNotContain("CheckMark", first);

        var second = Start(mods, "load", "open mods", $"click {ConfigButton}", $"show {Dialog}", "discover Metal Copper 5", "open resources", "frame", "frame", $"show {Favorites}");
        Assert.Contains("LabelValue  \"999\"", second);
        Assert.Contains($"{CheckBox}/CheckMark", second);
        Assert.Contains($"{Favorites}/EntryContainer/ResourceEntry/NameLabel  \"Copper\"", second);
    }

    [Fact]
    public void RussianLocaleTranslatesButtonDialogAndRows()
    {
        // The locale is chosen before load, so the button, the title, the rows and Save all come
        // up in Russian.
        var shown = Start(CopyMods(), "locale ru", "load", "open mods", "show ScreenCanvas/ModsScreen", $"click {ConfigButton}", $"show {Dialog}");

        Assert.Contains($"{ConfigButton}/Text  \"Конфиг\"", shown);
        Assert.Contains("\"Настройки мода -- version1.0.0.0\"", shown);
        Assert.Contains("\"Частота обновления любимых ресурсов\\t\"", shown);
        Assert.Contains("\"мс\"", shown);
        Assert.Contains("Label  \"Показывать бекграунд\"", shown);
        Assert.Contains("ConfirmButton/Text  \"Сохранить\"", shown);
    }
}
