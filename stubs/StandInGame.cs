// Stand-in of the game's start, not the game: it loads the mods as the game does, then plays the
// player's typed actions, one a line, on the stand-in's world and prints what the game shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using HarmonyLib;
using KMod;
using UnityEngine;
using UnityEngine.UI;

public static class ModLoader
{
    /// <summary>Each folder of modsDir holding a DLL of its own name is a mod; the folder names it.</summary>
    public static void LoadAll(string modsDir)
    {
        foreach (var dir in Directory.GetDirectories(modsDir).OrderBy(d => d, StringComparer.Ordinal))
        {
            var dll = Path.Combine(dir, Path.GetFileName(dir) + ".dll");
            if (File.Exists(dll)) Load(dll);
        }
    }

    /// <summary>Lists the mod, applies its patches and calls its public static OnLoad().</summary>
    public static Mod Load(string dllPath)
    {
        var path = Path.GetFullPath(dllPath);
        var assembly = Assembly.LoadFrom(path);
        var id = Path.GetFileName(Path.GetDirectoryName(path));
        var title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? id;
        var mod = new Mod { label = new Label { id = id, title = title }, available_content = Content.DLL };
        Global.Instance.modManager.mods.Add(mod);
        new Harmony(id).PatchAll(assembly);
        foreach (var type in assembly.GetTypes())
            type.GetMethod("OnLoad", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null)?.Invoke(null, null);
        return mod;
    }
}

public class StandInGame
{
    private readonly TextWriter _out;
    private readonly List<GameObject> _world = new List<GameObject>();
    private ResourceCategoryScreen _resources;
    private ModsScreen _mods;
    private ScheduleScreen _schedules;

    public StandInGame(TextWriter output)
    {
        _out = output;
    }

    /// <summary>What the game sets up before it loads the mods.</summary>
    public static void Boot()
    {
        Global.Instance = new Global();
        KScreenManager.Instance = new KScreenManager();
        ScreenPrefabs.Instance = new ScreenPrefabs();
    }

    public static void Main(string[] args)
    {
        Boot();
        ModLoader.LoadAll(args.Length > 0 ? args[0] : "mods");
        new StandInGame(Console.Out).Run(Console.In);
    }

    public void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
            Do(line);
    }

    public void Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            if (!Act(words[0], words.Skip(1).ToArray()))
                _out.WriteLine($"unknown action: {line}");
        }
        catch (Exception e)
        {
            _out.WriteLine($"error in '{line}': {e.GetBaseException().Message}");
        }
    }

    private bool Act(string action, string[] args)
    {
        if (action == "locale" && args.Length == 1)
            Localization.SetLocale(new Localization.Locale(args[0] == "ru" ? Localization.Language.Russian : Localization.Language.Unspecified, args[0], "NotoSans"));
        else if (action == "wait" && args.Length == 1)
            Thread.Sleep(int.Parse(args[0]));
        else if ((action == "hold" || action == "release") && args.Length == 1 && Key(args[0]) is KeyCode key)
        {
            if (action == "hold") Input.Held.Add(key);
            else Input.Held.Remove(key);
        }
        else if (action == "click" && args.Length == 1)
            Click(args[0]);
        else if (action == "show" && args.Length <= 1)
            Show(args.Length == 0 ? null : args[0]);
        else if (action == "load" && args.Length == 0)
            Load();
        else if (Game.Instance == null && new[] { "quit", "discover", "amount", "open", "frame", "build" }.Contains(action))
            _out.WriteLine("no world: load first");
        else if (action == "quit" && args.Length == 0)
            Quit();
        else if (action == "discover" && (args.Length == 3 || args.Length == 4))
            Discover(new Tag(args[0]), new Tag(args[1]), float.Parse(args[2]), args.Length == 4 ? args[3] : null);
        else if (action == "amount" && args.Length == 2)
            WorldInventory.Instance.SetAmount(new Tag(args[0]), float.Parse(args[1]));
        else if (action == "open" && args.Length == 1 && Screen(args[0]) is KScreen screen)
            screen.Activate();
        else if (action == "frame" && args.Length == 0)
            Frame();
        else if (action == "build" && args.Length == 2)
            PrebuildTool.Instance.Activate(new BuildingDef { Name = args[0] }, Enum.Parse<PlanScreen.RequirementsState>(args[1], true));
        else
            return false;
        return true;
    }

    private static KeyCode? Key(string name) => name == "shift" ? KeyCode.LeftShift : name == "ctrl" ? KeyCode.LeftControl : (KeyCode?) null;

    private KScreen Screen(string name) => name == "resources" ? _resources : name == "mods" ? _mods : name == "schedules" ? (KScreen) _schedules : null;

    /// <summary>A new world: its inventory, schedules and build tool, and the three screens; then Game.OnSpawn.</summary>
    private void Load()
    {
        if (Game.Instance != null)
        {
            _out.WriteLine("a world is loaded already");
            return;
        }
        var world = new GameObject("World");
        WorldInventory.Instance = world.AddComponent<WorldInventory>();
        ScheduleManager.Instance = world.AddComponent<ScheduleManager>();
        ScheduleManager.Instance.AddDefaultSchedule(false);
        PrebuildTool.Instance = world.AddComponent<PrebuildTool>();
        var canvas = KScreenManager.Instance.ScreenCanvas.transform;
        _resources = ResourceCategoryScreen.Build(canvas);
        _mods = ModsScreen.Build(canvas);
        _schedules = ScheduleScreen.Build(canvas);
        _world.AddRange(new[] { world, _resources.gameObject, _mods.gameObject, _schedules.gameObject });
        world.AddComponent<Game>().Spawn();
    }

    /// <summary>The world's objects go, and so does every screen that was opened in it.</summary>
    private void Quit()
    {
        Game.DestroyInstances();
        foreach (var go in _world) UnityEngine.Object.Destroy(go);
        _world.Clear();
        Util.DestroyChildren(KScreenManager.Instance.ScreenCanvas.transform);
    }

    private void Discover(Tag category, Tag resource, float amount, string size)
    {
        var categories = GameTags.CalorieCategories.Concat(GameTags.UnitCategories).Concat(GameTags.MaterialCategories).Append(GameTags.Miscellaneous);
        if (!categories.Contains(category))
        {
            _out.WriteLine($"unknown category: {category}");
            return;
        }
        var wh = (size ?? "32x32").Split('x').Select(float.Parse).ToArray();
        Assets.AddPrefab(resource, new Sprite(resource.Name, wh[0], wh[wh.Length - 1]));
        WorldInventory.Instance.SetAmount(resource, amount);
        WorldInventory.Instance.Discover(resource, category);
    }

    /// <summary>The Update of each active screen, in tree order.</summary>
    private static void Frame()
    {
        // Only KScreen components get Update here, called by reflection in tree order; Unity calls
        // Update on every active, enabled MonoBehaviour each frame, in no hierarchy order.
        var screens = Active(null).SelectMany(Tree).SelectMany(p => p.Item2.Components.OfType<KScreen>()).ToList();
        foreach (var screen in screens.Where(s => s.gameObject.activeInHierarchy))
            AccessTools.Method(screen.GetType(), "Update")?.Invoke(screen, new object[0]);
    }

    private void Click(string path)
    {
        var go = Find(path);
        if (go == null) return;
        if (go.GetComponent<KButton>() is KButton kButton && kButton) kButton.SignalClick();
        else if (go.GetComponent<Button>() is Button button && button) button.onClick.Invoke();
        else _out.WriteLine($"nothing to click at {path}");
    }

    private void Show(string path)
    {
        var start = path == null ? Active(null) : Find(path) is GameObject go ? new List<(string, GameObject)> { (path, go) } : new List<(string, GameObject)>();
        foreach (var (p, o) in start.SelectMany(Tree))
            _out.WriteLine(Describe(p, o));
    }

    private static string Describe(string path, GameObject go)
    {
        var parts = new List<string> { path };
        if (go.GetComponent<LocText>() is LocText text && text) parts.Add($"\"{Escape(text.text)}\"");
        if (go.GetComponent<ToolTip>() is ToolTip tip && tip && tip.toolTip != "") parts.Add($"tooltip=\"{Escape(tip.toolTip)}\"");
        var size = go.rectTransform().sizeDelta;
        if (size.x != 100 || size.y != 100) parts.Add($"size={size.x}x{size.y}");
        if (go.GetComponent<Image>() is Image image && image) parts.Add($"color={image.color}");
        return string.Join("  ", parts);
    }

    private static string Escape(string text) => text.Replace("\n", "\\n").Replace("\t", "\\t");

    private static IEnumerable<(string, GameObject)> Tree((string, GameObject) node)
    {
        yield return node;
        foreach (var child in Active(node.Item2).SelectMany(c => Tree((node.Item1 + "/" + c.Item1, c.Item2))))
            yield return child;
    }

    /// <summary>The active children of parent (the active roots where null), each named as a path step.</summary>
    private static List<(string, GameObject)> Active(GameObject parent)
    {
        var objects = parent == null
            ? GameObject.Roots.Where(r => r.activeSelf).ToList()
            : Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject).Where(c => c.activeSelf).ToList();
        var seen = new Dictionary<string, int>();
        return objects.Select(o =>
        {
            seen[o.name] = seen.TryGetValue(o.name, out var n) ? n + 1 : 1;
            return (seen[o.name] == 1 ? o.name : $"{o.name}#{seen[o.name]}", o);
        }).ToList();
    }

    private GameObject Find(string path)
    {
        GameObject current = null;
        foreach (var step in path.Split('/'))
        {
            current = Active(current).FirstOrDefault(c => c.Item1 == step).Item2;
            if (current == null)
            {
                _out.WriteLine($"no such path: {path}");
                return null;
            }
        }
        return current;
    }
}
