// Part of the Player: the info balloon over a selected building (BuildingInfo), which Unity would
// read from its prefab.
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The balloon's prefab: its BindingContext, which holds the BuildingInfoViewModel, the
		/// screen event that keeps it in view and its collider; and a section (BuildingInfoContent)
		/// for each command of the view model, tagged with its name, holding a button named the same
		/// that sends it. BuildingInfo shows the sections whose tags the building calls for.
		/// </summary>
		static void BuildingBalloon(Component balloon)
		{
			if (balloon == null || balloon.GetType().Name != "BuildingInfo") return;
			var go = balloon.gameObject;
			Add(go, "President.Binders.BindingContext");
			AddWired(go, "CameraScreenEvent");
			go.AddComponent<BoxCollider>();
			var model = FindType("President.ViewModels.BuildingInfoViewModel", true);
			var commands = model.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
				.Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && !m.IsSpecialName);
			foreach (var command in commands)
			{
				var section = new GameObject(command.Name + "Section");
				section.transform.parent = go.transform;
				SetField(Add(section, "BuildingInfoContent"), "m_tag", command.Name);
				var commander = Add(UIButton(section, command.Name), "President.Binders.ClickCommander");
				commander.GetType().GetMethod("Set").Invoke(commander, new object[] { command.Name });
			}
			// A prefab, not in the scene: only its instances wake, each gathering its sections.
			go.SetActive(false);
		}
	}
}
