/*
 * Maps each schedule block's group id to a group from the game database, so a schedule's block
 * layout can be copied or shifted.
 */
using HarmonyLib;

namespace ScheduleShift
{
	public static class ScheduleBlockExt
	{
		public static ScheduleGroup GetScheduleGroup(this ScheduleBlock block)
		{
			ScheduleGroup scheduleGroup;

			var scheduleGroups = Db.Get().ScheduleGroups;
			// A null or unrecognised id falls back to Worktime.
			if (block.GroupId != null)
				switch (block.GroupId)
				{
					case "Hygene":
						scheduleGroup = scheduleGroups.Hygene;
						break;
					case "Worktime":
						scheduleGroup = scheduleGroups.Worktime;
						break;
					case "Recreation":
						scheduleGroup = scheduleGroups.Recreation;
						break;
					case "Sleep":
						scheduleGroup = scheduleGroups.Sleep;
						break;
					default:
						scheduleGroup = scheduleGroups.Worktime;
						break;
				}
			else
				scheduleGroup = scheduleGroups.Worktime;

			// Builds a new group from the matched group's fields, passing 1 as the third argument.
			return new ScheduleGroup(scheduleGroup.Id, scheduleGroups, 1,
				scheduleGroup.Name, scheduleGroup.description,
				scheduleGroup.notificationTooltip,
				scheduleGroup.allowedTypes, scheduleGroup.alarm);
		}
	}
}
