/*
 * Tests the schedule mod. Adding a schedule copies the latest one, or each group's default when
 * there are none. The shift buttons rotate one schedule's blocks around the end of the day, and a
 * block with a missing or unknown group counts as worktime. Blocks reads a row as the first quoted
 * word printed for it, one letter per block.
 */
using System.Text.RegularExpressions;
using ScheduleShift;
using Xunit;

public class ScheduleShiftTests : GameTest
{
    private const string Screen = "ScreenCanvas/ScheduleScreen";
    private const string Entry = Screen + "/Entries/ScheduleEntry";

    private static string Blocks(string entry) => Regex.Match(Play($"show {entry}/Blocks"), "\"(\\w+)\"").Groups[1].Value;

    [Fact]
    public void AddingCopiesTheLatestScheduleOnce()
    {
        // The first schedule is shifted right once before adding, so its last block, S, moves to
        // the front, and the copy keeps that order.
        Play("load", "open schedules", $"click {Entry}/ButtonsHolder/ShiftRightButton", $"click {Screen}/AddScheduleButton");

        Assert.Equal(2, ScheduleManager.Instance.GetSchedules().Count);
        Assert.Equal("SHWWWWWWWWWWWWWWWWWWRRSS", Blocks($"{Entry}#2"));
    }

    [Fact]
    public void AddingWithNoScheduleTakesEachGroupsDefault()
    {
        Play("load");
        ScheduleManager.Instance.GetSchedules().Clear();
        Play("open schedules", $"click {Screen}/AddScheduleButton");

        Assert.Single(ScheduleManager.Instance.GetSchedules());
        Assert.Equal("HWWWWWWWWWWWWWWWWWWRRSSS", Blocks(Entry));
    }

    [Fact]
    public void PlusAndMinusShiftOneScheduleAcrossTheDaysEnd()
    {
        Play("load", "open schedules", $"click {Screen}/AddScheduleButton");
        // Three right shifts carry the last three S blocks to the front. One left shift then moves
        // one of them back to the end, and the first schedule is left unchanged.
        for (var i = 0; i < 3; i++) Play($"click {Entry}#2/ButtonsHolder/ShiftRightButton");
        Assert.Equal("SSSHWWWWWWWWWWWWWWWWWWRR", Blocks($"{Entry}#2"));

        Play($"click {Entry}#2/ButtonsHolder/ShiftLeftButton");
        Assert.Equal("SSHWWWWWWWWWWWWWWWWWWRRS", Blocks($"{Entry}#2"));
        Assert.Equal("HWWWWWWWWWWWWWWWWWWRRSSS", Blocks(Entry));
        Assert.Contains($"{Entry}#2/ButtonsHolder/Title  \"Schedule 2\"", Play($"show {Entry}#2"));
    }

    [Fact]
    public void BlocksOfNoOrAnUnknownGroupCopyAsWorktime()
    {
        Assert.Equal("Sleep", new ScheduleBlock("Bedtime", "Sleep").GetScheduleGroup().Id);
        Assert.Equal("Worktime", new ScheduleBlock("Odd", "Party").GetScheduleGroup().Id);
        Assert.Equal("Worktime", new ScheduleBlock("None", null).GetScheduleGroup().Id);
    }
}
