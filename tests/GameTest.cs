using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using LorriTia;
using LorriTia.FavoriteResources;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the stand-in game once for the test run and loads both mods, as the game does, from a
/// copy of the built mods folder; each test starts with no world and default settings, and plays
/// the player's actions. Start runs the stand-in's own program on a copy of its own.
/// </summary>
public abstract class GameTest
{
    protected const string Resources = "ScreenCanvas/ResourceCategoryScreen";
    protected const string Favorites = Resources + "/FavoriteResourcesContainer";
    protected const string ConfigButton = "ScreenCanvas/ModsScreen/EntryParent/Entry/SettingsButton";
    protected const string Dialog = "ScreenCanvas/ModSettings";
    protected const string UpDown = Dialog + "/Content/MuteOnFocusLost";
    protected const string CheckBox = Dialog + "/Content/ShowBackgroundToggle/CheckBox";
    private static readonly StringWriter Output = new StringWriter();
    private static readonly StandInGame Stage = new StandInGame(Output);

    static GameTest()
    {
        StandInGame.Boot();
        ModLoader.LoadAll(CopyMods());
    }

    protected GameTest()
    {
        if (Game.Instance != null) Play("quit");
        Reset();
    }

    // Kept out of the constructor, which is compiled before the mods are loaded.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void Reset()
    {
        var settings = Configuration<Settings>.Instance;
        settings.FavoriteResources.Clear();
        settings.UpdateRate = 1000;
        settings.ShowBackground = false;
        UnityEngine.Input.Held.Clear();
    }

    protected static string PlusOf(string category) => $"{Resources}/HideTarget/{category}/EntryContainer/ResourceEntryContainer/FavoriteResourceButton";

    /// <summary>What the stand-in printed for these actions.</summary>
    protected static string Play(params string[] lines)
    {
        Output.GetStringBuilder().Clear();
        foreach (var line in lines) Stage.Do(line);
        return Output.ToString();
    }

    protected static string CopyMods()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Mods.sln"))) dir = dir.Parent;
        var target = Path.Combine(Path.GetTempPath(), "mods-" + Guid.NewGuid().ToString("N"));
        foreach (var file in Directory.GetFiles(Path.Combine(dir.FullName, "mods"), "*.dll", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(target, Path.GetFileName(Path.GetDirectoryName(file)), Path.GetFileName(file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return target;
    }

    /// <summary>Starts the stand-in game's program on modsDir, types the lines and reads all it prints.</summary>
    protected static string Start(string modsDir, params string[] lines)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Game.dll"));
        info.ArgumentList.Add(modsDir);
        using var process = Process.Start(info);
        foreach (var line in lines) process.StandardInput.WriteLine(line);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60000));
        return output;
    }
}
