using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the stand-in game once for the test run and loads both mods, as the game does, from a
/// fresh copy of the built mods folder. Each test loads its own world and quits it.
/// </summary>
public class GameFixture
{
    public static readonly string ModsDir = CopyMods();
    public readonly StandInGame Game = new StandInGame(Console.Out);

    static GameFixture()
    {
        StandInGame.Boot();
        ModLoader.LoadAll(ModsDir);
    }

    private static string CopyMods()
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
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
