// Part of the Player: the controls that the prefabs hold for the view models' commands that take one
// argument, wired by the game's commanders to the model's method by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using President.Binders;
using President.ViewModels;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		public partial class CommandButtons
		{
			/// <summary>
			/// For each On... method of the model that takes one argument that a commander sends, unless a
			/// control already sends it:
			/// - a float, or an object by a method named OnSlide... or after a float property of the model
			///   (OnSlideBGM: bgm, OnSavePowerRate: savePowerRate, OnSaveMemory: saveMemoryRate): a slider
			///   named after it, a HorizontalSlider as wide as a button whose HorizontalSliderCommander sends
			///   its value (a drag along it sets it) and whose HorizontalSliderBinder shows the property;
			/// - an object or a GameObject: a button that sends itself (ClickCommander's m_isArgs; an
			///   OnInput... one the text typed, a KeyboardCommander), a toggle's with a mark On and a mark Off
			///   shown by the model's bool of its name (OnHideAreaEffect: isHideAreaEffect); a GameObject on a model that keeps a
			///   selected...Id, which the prefab names after the ids it offers, a button for each id of the data's
			///   table that the model gets its rows from, under an object named after it (OnTapCharacterType/2).
			/// On a row of a list, a button for each command of the model above the list that takes the
			/// row's view model, which sends it the row's (Mayor/OnVisit: FriendViewModel.OnVisit); and on a
			/// row of cells (two or more properties holding view models of one type: a tuple's leftItem and
			/// rightItem) a part for each cell that a ContextBinder binds, with its buttons.
			/// </summary>
			void ArgControls(List<string> commands, IEnumerable<string> sent)
			{
				var done = commands.Concat(sent).ToList();
				foreach (var method in m_type.GetMethods(MEMBERS).Where(m => m.Name.StartsWith("On") && !m.IsSpecialName && m.GetParameters().Length == 1 && !done.Contains(m.Name)))
				{
					var type = method.GetParameters()[0].ParameterType;
					var rest = method.Name.Substring(2).ToLowerInvariant();
					var value = m_type.GetProperties(MEMBERS).FirstOrDefault(p => p.PropertyType == typeof(float)
						&& (p.Name.ToLowerInvariant().StartsWith(rest) || rest.EndsWith(p.Name.ToLowerInvariant())));
					if (type == typeof(float) || type == typeof(object) && (value != null || rest.StartsWith("slide")))
					{
						var slider = new GameObject(method.Name);
						slider.SetActive(false);
						slider.transform.parent = transform;
						slider.layer = LayerMask.NameToLayer("GameUI");
						slider.AddComponent<BoxCollider>().size = new Vector3(WIDTH, HEIGHT, 1);
						var knob = new GameObject("Knob");
						knob.transform.parent = slider.transform;
						knob.transform.localPosition = Vector3.zero;
						knob.layer = slider.layer;
						var control = slider.AddComponent<HorizontalSlider>();
						control.Knob = knob.transform;
						control.MinX = -WIDTH / 2;
						control.MaxX = WIDTH / 2;
						SetField(slider.AddComponent<HorizontalSliderCommander>(), "m_command", method.Name);
						if (value != null) SetField(slider.AddComponent<HorizontalSliderBinder>(), "m_targetPath", value.Name);
						Put(slider);
					}
					else if (type == typeof(object) || type == typeof(GameObject))
					{
						var holder = gameObject;
						var names = new[] { method.Name };
						if (type == typeof(GameObject) && m_type.GetProperties(MEMBERS).Any(p => p.PropertyType == typeof(int) && p.Name.StartsWith("selected") && p.Name.EndsWith("Id")))
						{
							holder = new GameObject(method.Name);
							holder.transform.parent = transform;
							holder.transform.localPosition = Vector3.zero;
							m_made.Add(holder);
							names = Ids(m_type).ToArray();
						}
						foreach (var name in names)
						{
							var button = UIButton(holder, name);
							button.GetComponent<BoxCollider>().size = new Vector3(WIDTH, HEIGHT, 1);
							button.SetActive(false);
							var keyboard = method.Name.StartsWith("OnInput");
							if (keyboard) button.AddComponent<Keyboard>();
							var commander = keyboard ? (Commander)button.AddComponent<KeyboardCommander>() : button.AddComponent<ClickCommander>();
							SetField(commander, "m_command", method.Name);
							if (!keyboard) s_isArgs.SetValue(commander, true);
							var state = m_type.GetProperty("is" + method.Name.Substring(2), MEMBERS);
							foreach (var on in state != null && state.PropertyType == typeof(bool) ? new[] { true, false } : new bool[0])
							{
								var mark = new GameObject(on ? "On" : "Off");
								mark.layer = button.layer;
								mark.transform.parent = button.transform;
								mark.transform.localPosition = Vector3.zero;
								var shown = mark.AddComponent<ActiveBinder>();
								SetField(shown, "m_targetPath", state.Name);
								SetField(shown, "m_reverse", !on);
								SetField(shown, "m_hidePeriodic", true);
							}
							Put(button);
						}
					}
				}
				var list = item && transform.parent != null && transform.parent.parent != null ? transform.parent.parent.GetComponent<Scroller>() : null;
				var above = list == null ? null : list.transform.parent.GetComponentInParent<BindingContext>();
				if (above == null || above.viewModel == null) return;
				foreach (var method in above.viewModel.GetType().GetMethods(MEMBERS).Where(m => m.Name.StartsWith("On") && !m.IsSpecialName && m.GetParameters().Length == 1
					&& typeof(ViewModel).IsAssignableFrom(m.GetParameters()[0].ParameterType) && m.GetParameters()[0].ParameterType.IsAssignableFrom(m_type) && !done.Contains(m.Name)))
				{
					var button = UIButton(gameObject, method.Name);
					button.GetComponent<BoxCollider>().size = new Vector3(WIDTH, HEIGHT, 1);
					SetField(button.AddComponent<RowCommander>(), "m_command", method.Name);
					Put(button);
				}
				foreach (var cells in m_type.GetProperties(MEMBERS).Where(p => p.GetIndexParameters().Length == 0 && typeof(ViewModel).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(ViewModel))
					.GroupBy(p => p.PropertyType).Where(g => g.Count() > 1))
				{
					foreach (var property in cells)
					{
						var part = new GameObject(property.Name);
						part.SetActive(false);
						part.transform.parent = transform;
						part.AddComponent<BindingContext>();
						SetField(part.AddComponent<ContextBinder>(), "m_targetPath", property.Name);
						part.AddComponent<CommandButtons>().item = true;
						Put(part);
					}
				}
			}

			/// <summary>
			/// A control's place: a panel's on its grid, an item's in its lines of four.
			/// </summary>
			void Put(GameObject control)
			{
				control.SetActive(true);
				if (!item && !city) Place(control);
				else control.transform.localPosition = new Vector3(160 * (m_made.Count % 4), m_bottom = -STEP * (m_made.Count / 4), 0);
				m_made.Add(control);
			}
		}

		/// <summary>
		/// A row's button that sends the command of the model above the list, with the row's view model
		/// as its argument: what the row's BindingDataCommander, bound to the row itself, hands on.
		/// </summary>
		public class RowCommander : Commander
		{
			void Awake()
			{
				var button = GetComponent<Button>();
				button.Method = string.Empty;
				button.IsCommand = true;
				button.OnClicked += () =>
				{
					var row = GetComponentInParent<BindingContext>();
					row.transform.parent.GetComponentInParent<BindingContext>().Invoke(m_command, row.viewModel);
				};
			}
		}
	}
}
