/*
 * Reads a schedule's per-block groups and rotates them one block either way.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Linq;

namespace ScheduleShift
{
	public static class ScheduleExt
	{
		public static List<ScheduleGroup> GetGroups(this Schedule schedule)
		{
			var groups = schedule.GetBlocks()
				.Select(block => block.GetScheduleGroup())
				.ToList();

			return groups;
		}

		public static void LeftShift(this Schedule schedule)
		{
			// The list is read before any SetGroup call, so each step reads the original order.
			var groups = schedule.GetGroups();

			for (int i = 0; i < groups.Count; i++)
			{
				// +1 to shift to the left
        schedule.SetGroup(i, groups[(groups.Count + i + 1) % groups.Count]);
			}
		}

    public static void RightShift(this Schedule schedule)
		{
			var groups = schedule.GetGroups();

			// Adding Count keeps the index non-negative: with 24 blocks, i = 0 reads block 23.
			for (int i = 0; i < groups.Count; i++)
			{
				// -1 to shift to the right
        schedule.SetGroup(i, groups[(groups.Count + i - 1) % groups.Count]);
			}
		}
	}
}
