// Stand-in of the game's schedules, their database entries and their screen, not the game.
// Methods that a mod patches are marked NoInlining.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class Resource
{
    public string Id;
    public string Name;

    public Resource(string id, string name)
    {
        Id = id;
        Name = name;
    }
}

public class ResourceSet
{
}

public class ResourceSet<T> : ResourceSet where T : Resource
{
    public List<T> resources = new List<T>();

    protected T Add(T resource)
    {
        resources.Add(resource);
        return resource;
    }
}

public class ScheduleBlockType : Resource
{
    public ScheduleBlockType(string id) : base(id, id)
    {
    }
}

public class ScheduleGroup : Resource
{
    public int defaultSegments;
    public string description;
    public string notificationTooltip;
    public List<ScheduleBlockType> allowedTypes;
    public bool alarm;

    public ScheduleGroup(string id, ResourceSet parent, int defaultSegments, string name, string description, string notificationTooltip, List<ScheduleBlockType> allowedTypes, bool alarm = false) : base(id, name)
    {
        this.defaultSegments = defaultSegments;
        this.description = description;
        this.notificationTooltip = notificationTooltip;
        this.allowedTypes = allowedTypes;
        this.alarm = alarm;
    }
}

/// <summary>The four groups; their default lengths, in this order, fill the 24 hours of a day.</summary>
public class ScheduleGroups : ResourceSet<ScheduleGroup>
{
    public ScheduleGroup Hygene, Worktime, Recreation, Sleep;
    public List<ScheduleGroup> allGroups;

    public ScheduleGroups()
    {
        Hygene = Add(new ScheduleGroup("Hygene", this, 1, "Bathtime", "Time to wash", "", new List<ScheduleBlockType> { new ScheduleBlockType("Hygiene") }));
        Worktime = Add(new ScheduleGroup("Worktime", this, 18, "Work", "Time to work", "", new List<ScheduleBlockType> { new ScheduleBlockType("Work") }));
        Recreation = Add(new ScheduleGroup("Recreation", this, 2, "Downtime", "Time to rest", "", new List<ScheduleBlockType> { new ScheduleBlockType("Recreation") }));
        Sleep = Add(new ScheduleGroup("Sleep", this, 3, "Bedtime", "Time to sleep", "", new List<ScheduleBlockType> { new ScheduleBlockType("Sleep") }, true));
        allGroups = resources.ToList();
    }
}

public class Db
{
    private static Db _instance;
    public ScheduleGroups ScheduleGroups = new ScheduleGroups();

    public static Db Get() => _instance ?? (_instance = new Db());
}

public class ScheduleBlock
{
    public string name;
    public string GroupId;

    public ScheduleBlock(string name, string groupId)
    {
        this.name = name;
        GroupId = groupId;
    }
}

public class Schedule
{
    public string name;
    public bool alarmActivated;
    private readonly List<ScheduleBlock> blocks = new List<ScheduleBlock>();
    public event Action<Schedule> onChanged;

    /// <summary>Each group gives as many hourly blocks as its default length.</summary>
    public Schedule(string name, List<ScheduleGroup> defaultGroups, bool alarmActivated)
    {
        this.name = name;
        this.alarmActivated = alarmActivated;
        foreach (var group in defaultGroups)
            for (var i = 0; i < group.defaultSegments; i++)
                blocks.Add(new ScheduleBlock(group.Name, group.Id));
    }

    public List<ScheduleBlock> GetBlocks() => blocks;

    public void SetGroup(int idx, ScheduleGroup group)
    {
        blocks[idx] = new ScheduleBlock(group.Name, group.Id);
        onChanged?.Invoke(this);
    }
}

public class ScheduleManager : KMonoBehaviour
{
    public static ScheduleManager Instance;
    private readonly List<Schedule> schedules = new List<Schedule>();
    public event Action onSchedulesChanged;

    public List<Schedule> GetSchedules() => schedules;

    public Schedule AddDefaultSchedule(bool alarmOn) => AddSchedule(Db.Get().ScheduleGroups.allGroups, null, alarmOn);

    public Schedule AddSchedule(List<ScheduleGroup> groups, string name = null, bool alarmOn = false)
    {
        var schedule = new Schedule(name ?? $"Schedule {schedules.Count + 1}", groups, alarmOn);
        schedules.Add(schedule);
        onSchedulesChanged?.Invoke();
        return schedule;
    }
}

public class ScheduleScreen : KScreen
{
    private KButton addScheduleButton;
    private GameObject entries;

    internal static ScheduleScreen Build(Transform parent)
    {
        var go = Util.NewChild("ScheduleScreen", parent);
        go.SetActive(false);
        var screen = go.AddComponent<ScheduleScreen>();
        screen.addScheduleButton = Util.NewButton("AddScheduleButton", "Add Schedule", go.transform).GetComponent<KButton>();
        screen.addScheduleButton.onClick += screen.OnAddScheduleClick;
        screen.entries = Util.NewChild("Entries", go.transform);
        ScheduleManager.Instance.onSchedulesChanged += screen.Refresh;
        return screen;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnActivate() => Refresh();

    /// <summary>One entry for each schedule, made anew.</summary>
    private void Refresh()
    {
        Util.DestroyChildren(entries.transform);
        foreach (var schedule in ScheduleManager.Instance.GetSchedules())
            Util.NewChild("ScheduleEntry", entries.transform).AddComponent<ScheduleScreenEntry>().Setup(schedule);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnAddScheduleClick()
    {
        ScheduleManager.Instance.AddDefaultSchedule(false);
    }
}

public class ScheduleScreenEntry : KMonoBehaviour
{
    private Schedule schedule;
    private LocText title;
    private LocText blocks;

    /// <summary>The schedule's name, then its hourly blocks in order, one letter a group.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup(Schedule schedule)
    {
        this.schedule = schedule;
        title = Util.NewChild("Title", transform).AddComponent<LocText>();
        title.text = schedule.name;
        blocks = Util.NewChild("Blocks", transform).AddComponent<LocText>();
        schedule.onChanged += ShowBlocks;
        ShowBlocks(schedule);
    }

    private void ShowBlocks(Schedule changed)
    {
        if (this == null) return;
        blocks.text = string.Concat(changed.GetBlocks().Select(b => b.GroupId.Substring(0, 1)));
    }
}
