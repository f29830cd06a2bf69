using HarmonyLib;
using STRINGS;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ScheduleShift
{
	/// <summary>
	/// Replaces the screen's add-schedule handler so a new schedule starts from the latest
	/// schedule's layout.
	/// </summary>
	[HarmonyPatch(typeof(ScheduleScreen), "OnAddScheduleClick")]
	public class ScheduleScreenOnAddScheduleClickPatch
	{
		public static bool Prefix()
		{
			// Model a new schedule off the latest one if any
			var latest = ScheduleManager.Instance.GetSchedules().LastOrDefault();
			
			// With no schedules yet, the full list of all groups is passed instead.
			ScheduleManager.Instance.AddSchedule((latest != null) ? latest.GetGroups() : Db.Get().ScheduleGroups.allGroups, null, false);

			// Returning false skips the game's own handler, so only one schedule is added per
			// click.
			return false;
		}
	}

	[HarmonyPatch(typeof(ScheduleScreenEntry), "Setup")]
	public class ScheduleScreenEntrySetupPatch
	{
		// Holder for the +/- buttons
		static UnityEngine.GameObject _buttonsHolderPanel;

		/// <summary>
		/// Puts the entry's title into a holder panel at the top of the entry, with a "-" button
		/// that moves the whole schedule one hour earlier and a "+" button one hour later.
		/// </summary>
		public static void Postfix(ScheduleScreenEntry __instance, Schedule schedule, LocText ___title)
		{
			_buttonsHolderPanel = new GameObject("ButtonsHolder");
			_buttonsHolderPanel.AddComponent<HorizontalLayoutGroup>();
			SetParentAndLayer(_buttonsHolderPanel, __instance.gameObject);
			_buttonsHolderPanel.transform.SetAsFirstSibling();

			SetParentAndLayer(___title.gameObject, _buttonsHolderPanel);
			AddButton("ShiftLeftButton", "-", schedule.LeftShift);
			AddButton("ShiftRightButton", "+", schedule.RightShift);
		}

		static void AddButton(string name, string text, System.Action onClick)
		{
			var button = new GameObject(name);
			button.AddComponent<KButton>().onClick += onClick;
			var label = new GameObject("Text");
			label.AddComponent<LocText>().text = text;
			SetParentAndLayer(label, button);
			SetParentAndLayer(button, _buttonsHolderPanel);
		}

		// Move an element from the existing UI into the new holder panel
		static bool SetParentAndLayer(UnityEngine.GameObject child, UnityEngine.GameObject parent)
		{
			// A null parent leaves the child untouched and reports true; a successful move reports
			// false.
			if (parent == null)
				return true;

			// False keeps the child's local position, scale and rotation relative to the new
			// parent.
			child.transform.SetParent(parent.transform, false);
			SetLayerRecursively(child, parent.layer);

			return false;
		}

		/// <summary>
		/// Applies the layer to every descendant, depth first, so nested parts render with the
		/// parent.
		/// </summary>
		static void SetLayerRecursively(UnityEngine.GameObject go, int layer)
		{
			go.layer = layer;

			Transform t = go.transform;
			for (int i = 0; i < t.childCount; i++)
				SetLayerRecursively(t.GetChild(i).gameObject, layer);
		}
	}
}
