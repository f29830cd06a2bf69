// Stand-in of the game's world types, not the game: resources and their screen, the grid, the
// language and the build tool, each only as far as the mods and the stand-in's own start use them. Methods that a mod patches are marked NoInlining.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public struct Tag : IEquatable<Tag>
{
    public string Name { get; }

    public Tag(string name)
    {
        Name = name;
    }

    /// <summary>
    /// Tags are equal here only when their names match exactly; the game's Tag compares a hash of
    /// the lower-cased name, so names that differ only in case count as equal there.
    /// </summary>
    public bool Equals(Tag other) => Name == other.Name;
    public override bool Equals(object obj) => obj is Tag other && Equals(other);
    public override int GetHashCode() => Name?.GetHashCode() ?? 0;
    public override string ToString() => Name;
    public static bool operator ==(Tag a, Tag b) => a.Equals(b);
    public static bool operator !=(Tag a, Tag b) => !a.Equals(b);
}

public class TagSet : IEnumerable<Tag>
{
    private readonly List<Tag> _tags;

    public TagSet(params string[] names)
    {
        _tags = names.Select(n => new Tag(n)).ToList();
    }

    public IEnumerator<Tag> GetEnumerator() => _tags.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public static class GameTags
{
    public static readonly TagSet CalorieCategories = new TagSet("Edible");
    public static readonly TagSet UnitCategories = new TagSet("Egg");
    public static readonly TagSet MaterialCategories = new TagSet("Metal");
    public static readonly Tag Miscellaneous = new Tag("Miscellaneous");
}

public static class GameUtil
{
    public enum MeasureUnit
    {
        mass,
        kcal,
        quantity
    }

    public static string GetFormattedAmount(float amount, MeasureUnit unit)
    {
        switch (unit)
        {
            case MeasureUnit.kcal: return $"{amount} kcal";
            case MeasureUnit.quantity: return $"{amount}";
            // Mass is always shown in kg with the raw float, so 1500 gives "1500 kg"; the game's
            // formatter rounds the value and switches between mass units by size.
            default: return $"{amount} kg";
        }
    }
}

/// <summary>A two-value result, as the game's Def.GetUISprite returns.</summary>
public class Tuple<T, U>
{
    public T first;
    public U second;
}

public class KAnimFile : UnityEngine.Object
{
}

public class KBatchedAnimController : KMonoBehaviour
{
    public KAnimFile[] AnimFiles = new KAnimFile[0];
}

/// <summary>Prefabs by tag and sprites by name: a prefab's UI sprite has the prefab's name.</summary>
public static class Assets
{
    private static readonly Dictionary<Tag, GameObject> Prefabs = new Dictionary<Tag, GameObject>();
    private static readonly Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();

    public static GameObject GetPrefab(Tag tag) => Prefabs.TryGetValue(tag, out var prefab) ? prefab : null;
    public static Sprite GetSprite(string name) => Sprites.TryGetValue(name, out var sprite) ? sprite : null;

    internal static void AddPrefab(Tag tag, Sprite sprite)
    {
        if (GetPrefab(tag) == null)
        {
            var prefab = new GameObject(tag.Name);
            prefab.SetActive(false);
            Prefabs[tag] = prefab;
        }
        Sprites[tag.Name] = sprite;
    }
}

public class Def
{
    public string Name;

    public static Tuple<Sprite, Color> GetUISprite(object item)
    {
        // Only a GameObject yields a sprite here, looked up by its name, and the colour is always
        // white; the game's version also accepts other kinds of item and takes the sprite from the
        // item's animation.
        return new Tuple<Sprite, Color> { first = item is GameObject go ? Assets.GetSprite(go.name) : null, second = Color.white };
    }

    public static Sprite GetUISpriteFromMultiObjectAnim(KAnimFile animFile) => animFile == null ? null : Assets.GetSprite(animFile.name);
}

public class BuildingDef : Def
{
}

public class PlanScreen
{
    public enum RequirementsState
    {
        Invalid,
        Tech,
        Materials,
        Complete
    }
}

public class PrebuildTool : KMonoBehaviour
{
    public static PrebuildTool Instance;
    public BuildingDef CurrentDef;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Activate(BuildingDef def, PlanScreen.RequirementsState reqState)
    {
        CurrentDef = def;
        Console.WriteLine($"Build tool: {def.Name} ({reqState})");
    }
}

public class WorldInventory : KMonoBehaviour
{
    public static WorldInventory Instance;
    public event Action<Tag, Tag> OnDiscover;
    private readonly Dictionary<Tag, HashSet<Tag>> _discovered = new Dictionary<Tag, HashSet<Tag>>();
    private readonly Dictionary<Tag, float> _amounts = new Dictionary<Tag, float>();

    public IEnumerable<Tag> DiscoveredCategories => _discovered.Keys;

    public bool TryGetDiscoveredResourcesFromTag(Tag category, out HashSet<Tag> resources) => _discovered.TryGetValue(category, out resources);

    public void Discover(Tag tag, Tag category)
    {
        if (!_discovered.TryGetValue(category, out var set)) _discovered[category] = set = new HashSet<Tag>();
        if (set.Add(tag)) OnDiscover?.Invoke(category, tag);
    }

    public float GetAmount(Tag tag) => _amounts.TryGetValue(tag, out var amount) ? amount : 0;
    public void SetAmount(Tag tag, float amount) => _amounts[tag] = amount;
}

public class ResourceEntry : KMonoBehaviour
{
    public Tag Resource;
    public GameUtil.MeasureUnit Measure;
    public LocText NameLabel;
    public LocText QuantityLabel;

    /// <summary>The entry prefab: name label, then quantity label.</summary>
    internal static GameObject BuildPrefab(Transform parent)
    {
        var go = Util.NewChild("ResourceEntry", parent);
        go.SetActive(false);
        go.AddComponent<LayoutElement>();
        var entry = go.AddComponent<ResourceEntry>();
        entry.NameLabel = Util.NewChild("NameLabel", go.transform).AddComponent<LocText>();
        entry.QuantityLabel = Util.NewChild("QuantityLabel", go.transform).AddComponent<LocText>();
        return go;
    }

    public void SetTag(Tag tag, GameUtil.MeasureUnit measure)
    {
        Resource = tag;
        Measure = measure;
        NameLabel.text = tag.Name;
    }

    public void UpdateValue()
    {
        QuantityLabel.text = GameUtil.GetFormattedAmount(WorldInventory.Instance.GetAmount(Resource), Measure);
    }
}

public class ResourceCategoryHeader : KMonoBehaviour
{
    public Tag ResourceCategoryTag;
    public GameUtil.MeasureUnit Measure;
    public GameObject Prefab_ResourceEntry;
    public GameObject EntryContainer;
    public LocText Label;
    public Dictionary<Tag, ResourceEntry> ResourcesDiscovered = new Dictionary<Tag, ResourceEntry>();

    internal static ResourceCategoryHeader Build(Tag category, GameUtil.MeasureUnit measure, Transform parent)
    {
        var go = Util.NewChild(category.Name, parent);
        var header = go.AddComponent<ResourceCategoryHeader>();
        header.ResourceCategoryTag = category;
        header.Measure = measure;
        header.Label = Util.NewChild("Label", go.transform).AddComponent<LocText>();
        header.EntryContainer = Util.NewChild("EntryContainer", go.transform);
        header.EntryContainer.AddComponent<VerticalLayoutGroup>();
        header.Prefab_ResourceEntry = ResourceEntry.BuildPrefab(go.transform);
        header.SetOpen(true);
        return header;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceEntry NewResourceEntry(Tag resourceTag, GameUtil.MeasureUnit measure)
    {
        var entry = Util.KInstantiateUI(Prefab_ResourceEntry, EntryContainer, true).GetComponent<ResourceEntry>();
        entry.SetTag(resourceTag, measure);
        ResourcesDiscovered[resourceTag] = entry;
        return entry;
    }

    /// <summary>The stand-in draws no fold: the label's mark tells whether the category is open.</summary>
    public void SetOpen(bool open)
    {
        Label.text = (open ? "v " : "> ") + ResourceCategoryTag.Name;
    }

    internal void UpdateContents()
    {
        if (WorldInventory.Instance.TryGetDiscoveredResourcesFromTag(ResourceCategoryTag, out var resources))
            foreach (var tag in resources.Where(t => !ResourcesDiscovered.ContainsKey(t)).ToList())
                NewResourceEntry(tag, Measure);
        foreach (var entry in ResourcesDiscovered.Values)
            entry.UpdateValue();
    }
}

public class ResourceCategoryScreen : KScreen
{
    public static ResourceCategoryScreen Instance;
    public RectTransform HideTarget;
    public Dictionary<Tag, ResourceCategoryHeader> DisplayedCategories = new Dictionary<Tag, ResourceCategoryHeader>();

    internal static ResourceCategoryScreen Build(Transform parent)
    {
        var go = Util.NewChild("ResourceCategoryScreen", parent);
        go.SetActive(false);
        var screen = go.AddComponent<ResourceCategoryScreen>();
        screen.HideTarget = Util.NewChild("HideTarget", go.transform).rectTransform();
        return Instance = screen;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnActivate()
    {
    }

    /// <summary>Adds a header for each newly discovered category, and lets each header refresh.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        if (WorldInventory.Instance == null) return;
        foreach (var category in WorldInventory.Instance.DiscoveredCategories.Where(c => !DisplayedCategories.ContainsKey(c)).ToList())
            DisplayedCategories[category] = ResourceCategoryHeader.Build(category, MeasureOf(category), HideTarget);
        foreach (var header in DisplayedCategories.Values)
            header.UpdateContents();
    }

    private static GameUtil.MeasureUnit MeasureOf(Tag category)
    {
        if (GameTags.CalorieCategories.Contains(category)) return GameUtil.MeasureUnit.kcal;
        if (GameTags.UnitCategories.Contains(category)) return GameUtil.MeasureUnit.quantity;
        return GameUtil.MeasureUnit.mass;
    }
}

public class Game : KMonoBehaviour
{
    public static Game Instance;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnSpawn()
    {
        Instance = this;
    }

    /// <summary>Forgets the world's singletons; the stand-in's quit destroys their objects.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DestroyInstances()
    {
        Instance = null;
        WorldInventory.Instance = null;
        ResourceCategoryScreen.Instance = null;
        ScheduleManager.Instance = null;
        PrebuildTool.Instance = null;
    }
}

public static class Localization
{
    public enum Language
    {
        Chinese,
        Japanese,
        Korean,
        Russian,
        Thai,
        Arabic,
        Hebrew,
        Unspecified
    }

    public class Locale
    {
        public Language Lang { get; }
        public string Code { get; }
        public string FontName { get; }

        public Locale(Language lang, string code, string fontName)
        {
            Lang = lang;
            Code = code;
            FontName = fontName;
        }
    }

    private static Locale sLocale;

    public static void SetLocale(Locale locale) => sLocale = locale;
}

public enum Direction
{
    Up,
    Right,
    Down,
    Left,
    None
}

/// <summary>Cells numbered row by row from the bottom left; a cell is valid inside the grid.</summary>
public static class Grid
{
    public static int WidthInCells { get; private set; }
    private static bool[] _solid = new bool[0];

    public static void Initialize(int width, int height)
    {
        WidthInCells = width;
        _solid = new bool[width * height];
    }

    public static void SetSolid(int cell, bool solid) => _solid[cell] = solid;
    public static bool IsValidCell(int cell) => cell >= 0 && cell < _solid.Length;
    public static bool IsSolidCell(int cell) => IsValidCell(cell) && _solid[cell];

    public static int GetCellInDirection(int cell, Direction direction)
    {
        switch (direction)
        {
            case Direction.Up: return cell + WidthInCells;
            case Direction.Down: return cell - WidthInCells;
            case Direction.Left: return cell - 1;
            case Direction.Right: return cell + 1;
            default: return cell;
        }
    }

    public static int PosToCell(GameObject go)
    {
        var pos = go.transform.position;
        return (int) Math.Floor(pos.y) * WidthInCells + (int) Math.Floor(pos.x);
    }
}
