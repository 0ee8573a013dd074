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
				// The removal's buttons share the two sections BuildingInfo shows for it: ReleaseCoin
				// (by coin) and Release (by item: the item's, the gold's and a friend's), one under another.
				var tag = command.Name == "ReleaseUseCoin" ? "ReleaseCoin" : command.Name.Contains("Release") ? "Release" : command.Name;
				var shared = go.transform.Find(tag + "Section");
				var section = shared != null ? shared.gameObject : new GameObject(tag + "Section");
				section.transform.parent = go.transform;
				if (shared == null) SetField(Add(section, "BuildingInfoContent"), "m_tag", tag);
				var commander = Add(UIButton(section, command.Name), "President.Binders.ClickCommander");
				commander.transform.localPosition = new Vector3(0, -90 * (section.transform.childCount - 1), 0);
				commander.GetType().GetMethod("Set").Invoke(commander, new object[] { command.Name });
			}
			// A section for each view model it holds for a kind of building (fishing: the Fishing
			// section), tagged with its name, whose part a ContextBinder binds to it: a button for each
			// of its commands, and for each command that takes a text (OnFish, a course's index) one
			// per course slot (OnFish#0 ... OnFish#4) sending its index.
			foreach (var property in model.GetProperties().Where(p => typeof(ViewModels.ViewModel).IsAssignableFrom(p.PropertyType)))
			{
				var tag = char.ToUpper(property.Name[0]) + property.Name.Substring(1);
				var section = new GameObject(tag + "Section");
				section.transform.parent = go.transform;
				SetField(Add(section, "BuildingInfoContent"), "m_tag", tag);
				var part = new GameObject(property.Name);
				part.transform.parent = section.transform;
				part.AddComponent<Binders.BindingContext>();
				SetField(part.AddComponent<Binders.ContextBinder>(), "m_targetPath", property.Name);
				var buttons = Commands(property.PropertyType).Select(c => new { name = c, command = c, param = (string)null })
					.Concat(property.PropertyType.GetMethods().Where(m => m.Name.StartsWith("On") && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string))
						.SelectMany(m => Enumerable.Range(0, 5).Select(i => new { name = m.Name + "#" + i, command = m.Name, param = i.ToString() }))).ToList();
				foreach (var b in buttons)
				{
					var button = UIButton(part, b.name);
					button.GetComponent<BoxCollider>().size = new Vector3(CommandButtons.WIDTH, CommandButtons.HEIGHT, 1);
					button.transform.localPosition = new Vector3(110 * (buttons.IndexOf(b) % 4) - 165, -CommandButtons.STEP * (buttons.IndexOf(b) / 4), 0);
					if (b.param == null) button.AddComponent<Binders.ClickCommander>();
					else SetField(button.AddComponent<Binders.ClickWithParamCommander>(), "Param", b.param);
					SetField(button.GetComponent<Binders.Commander>(), "m_command", b.command);
				}
			}
			// A prefab, not in the scene: only its instances wake, each gathering its sections.
			go.SetActive(false);
		}
	}
}
