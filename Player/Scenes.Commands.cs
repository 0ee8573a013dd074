// Part of the Player: the buttons that the prefabs of the panels, of the lists' items and of the
// HUD hold for their view model's commands, which Unity would read from those prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using President.Binders;
using President.ViewModels;
using President.Views;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

		/// <summary>
		/// The item prefab of the lists that CommandButtons gives a panel, and the shop's tabs of
		/// gachas, event items and stock that PanelBuild binds as it lists them: the
		/// BindingContext that is bound, and the buttons of the item's commands.
		/// </summary>
		static void RegisterCommands()
		{
			foreach (var item in new[] { "Player/ListItem", "Panels/GachaTab3", "Panels/EventTab", "Panels/StockTab" })
			{
				Engine.RegisterPrefab(item, go =>
				{
					go.AddComponent<BindingContext>();
					go.AddComponent<CommandButtons>().item = true;
				});
			}
		}

		/// <summary>
		/// The commands a view model of that type offers, as BindingContext.Invoke finds them: its
		/// Command and CommandWithArg fields, and its On... methods without arguments.
		/// </summary>
		static IEnumerable<string> Commands(Type type)
		{
			return type.GetFields(MEMBERS).Where(f => f.FieldType == typeof(Command) || f.FieldType == typeof(CommandWithArg)).Select(f => f.Name)
				.Concat(type.GetMethods(MEMBERS)
					.Where(m => m.Name.StartsWith("On") && !m.IsSpecialName && m.GetParameters().Length == 0 && m.DeclaringType != typeof(ViewModel) && m.DeclaringType != typeof(object)).Select(m => m.Name))
				.Distinct();
		}

		/// <summary>
		/// Gives each panel that PanelManager shows its CommandButtons, and so the parts of it
		/// that its code binds (its GameObject fields named ...Panel..., and a ranking's pop-up m_info)
		/// with their BindingContext;
		/// and a panel made from a blank placeholder the UI camera in place of the blank one it
		/// was given (the panel takes the UI camera at Start), and the serialized values that the
		/// placeholder left empty (its transforms, strings, lists and serializable classes) as a
		/// scene object's.
		/// </summary>
		class PanelCommands : MonoBehaviour
		{
			void Awake()
			{
				GetComponent<PanelManager>().OnPanelShow += panel =>
				{
					if (panel.GUICamera != null && panel.GUICamera.transform.IsChildOf(panel.transform)) UseUICamera(panel);
					foreach (var field in SerializedFields(panel.GetType()).Where(f => f.GetValue(panel) == null && f.FieldType != typeof(Camera)))
					{
						field.SetValue(panel, Fill(field.FieldType, field.Name, panel, 0));
					}
					if (panel.GetComponent<CommandButtons>() == null) panel.gameObject.AddComponent<CommandButtons>();
					foreach (var field in SerializedFields(panel.GetType()).Where(f => f.FieldType == typeof(GameObject) && (f.Name.Contains("Panel") || f.Name == "m_info")))
					{
						var part = field.GetValue(panel) as GameObject;
						if (part == null || part.GetComponent<BindingContext>() != null) continue;
						part.AddComponent<BindingContext>();
						part.AddComponent<CommandButtons>();
					}
				};
			}
		}

		/// <summary>
		/// What a prefab holds for the view model bound above it, made when a model of a new type
		/// is bound: a button (a Button and a ClickCommander over a collider on the GameUI layer)
		/// for each command the model offers, named after it, unless a button of the prefab sends
		/// it already. On a panel, its fields that hold buttons are made tappable, each sending the
		/// command named after it (m_push: OnPush) if there is one, and the methods its buttons
		/// call get a button each. Each list of view models that the model holds is listed by a
		/// ListBinder whose items are "Player/ListItem"; a list item names itself after its item
		/// (the model's name, or else its title or user name). A panel's buttons take the free places of a grid over the screen,
		/// an item's buttons lines of four from its left (one of a list across, 160 wide each, a column), and those of a prefab in the city (the gold mine)
		/// the same lines on the Grid layer, where the grid input's taps reach them.
		/// </summary>
		public partial class CommandButtons : President.Binders.Binder
		{
			internal const float WIDTH = 100, HEIGHT = 50, STEP = 60;
			static readonly float[] s_columns = { -265, -160, -55, 55, 160, 265 };
			static readonly string[] s_names = { "name", "title", "userName" };
			static readonly FieldInfo s_command = typeof(Commander).GetField("m_command", BindingFlags.Instance | BindingFlags.NonPublic);
			static readonly FieldInfo s_isArgs = typeof(ClickCommander).GetField("m_isArgs", BindingFlags.Instance | BindingFlags.NonPublic);

			public bool item, city;

			Type m_type;
			List<GameObject> m_made = new List<GameObject>();
			float m_bottom;
			float m_rows;

			public override IEnumerable<string> GetTargets()
			{
				yield return string.Empty;
			}

			public override void Refresh()
			{
				var model = m_context.viewModel;
				var panel = GetComponent<PanelBase>();
				var name = model == null || !item ? null : model.GetType().GetProperties(MEMBERS)
					.Where(p => s_names.Contains(p.Name) && p.PropertyType == typeof(string)).OrderBy(p => Array.IndexOf(s_names, p.Name)).FirstOrDefault();
				if (name != null && !string.IsNullOrEmpty((string)name.GetValue(model))) gameObject.name = (string)name.GetValue(model);
				if (model != null && model.GetType() == m_type) ModelRows(model);
				if (model == null || model.GetType() == m_type) return;
				m_type = model.GetType();
				var old = m_made;
				old.ForEach(Destroy);
				m_made = new List<GameObject>();
				m_bottom = item ? STEP : 500 + STEP;
				var commands = Commands(m_type).ToList();
				var list = item && transform.parent != null && transform.parent.parent != null ? transform.parent.parent.GetComponent<Scroller>() : null;
				var across = list != null && !list.Vartical;
				// A row of a list whose holder keeps the one selected (selectedItem: a price row) offers its other
				// commands only while it is that one (its isSelect).
				var holder = list == null ? null : list.transform.parent.GetComponentInParent<BindingContext>();
				var selected = holder != null && holder.viewModel != null && holder.viewModel.GetType().GetProperties(MEMBERS)
					.Any(p => p.Name.StartsWith("select") && p.PropertyType == m_type) ? m_type.GetProperty("isSelect", MEMBERS) : null;
				if (panel != null) FieldButtons(panel, commands);
				var sent = GetComponentsInChildren<Commander>(true).Where(c => !old.Contains(c.gameObject)).Select(c => (string)s_command.GetValue(c));
				// The prefab's own buttons keep to the rule below (ItemSmeltingPanel's EvolutionButton: canEvolution).
				foreach (var own in GetComponentsInChildren<Commander>(true).Where(c => c.gameObject != gameObject && c.GetComponent<ActiveBinder>() == null && c.GetComponentInParent<BindingContext>() == m_context).ToList())
				{
					var can = Can((string)s_command.GetValue(own));
					if (can == null || can.PropertyType != typeof(bool)) continue;
					own.gameObject.SetActive(false);
					Gate(own.gameObject, can);
					own.gameObject.SetActive(true);
				}
				foreach (var command in commands.Except(sent.ToList()))
				{
					var button = UIButton(gameObject, command);
					button.GetComponent<BoxCollider>().size = new Vector3(WIDTH, HEIGHT, 1);
					// A command that takes an argument is sent the button itself (ClickCommander's m_isArgs),
					// an OnInput... one the text of the keyboard its button opens (a KeyboardCommander).
					var args = m_type.GetField(command, MEMBERS) != null && m_type.GetField(command, MEMBERS).FieldType == typeof(CommandWithArg);
					var keyboard = args && command.StartsWith("OnInput");
					var can = Can(command);
					if (can == null && command != "OnSelect") can = selected;
					button.SetActive(!args && (can == null || can.PropertyType != typeof(bool)));
					if (keyboard) button.AddComponent<Keyboard>();
					var commander = keyboard ? (Commander)button.AddComponent<KeyboardCommander>() : button.AddComponent<ClickCommander>();
					SetField(commander, "m_command", command);
					if (args && !keyboard) s_isArgs.SetValue(commander, true);
					if (can != null && can.PropertyType == typeof(bool)) Gate(button, can);
					button.SetActive(true);
					if (city) button.layer = LayerMask.NameToLayer("Grid");
					if (!item && !city) Place(button);
					else if (across) button.transform.localPosition = new Vector3(0, m_bottom = -STEP * m_made.Count, 0);
					else button.transform.localPosition = new Vector3(160 * (m_made.Count % 4), m_bottom = -STEP * (m_made.Count / 4), 0);
					m_made.Add(button);
				}
				ArgControls(commands, sent);
				// The panel's own methods take their places before the lists, which lie below every button.
				if (panel != null) Receivers(panel);
				Lists();
				if (!item) Parts();
				m_rows = m_bottom - STEP;
				ModelRows(model);
			}

			/// <summary>
			/// What the model says of when the command (On... or not) can be sent (canReceiveReward: OnReceiveReward,
			/// canEvolution: Evolution; an is...able of the same consonants, as the code spells it: isDevlopCompletable:
			/// OnDevelopComplete) or shown (isShowBalloon: OnBalloon, IsShowDeckEditButton: OnDeckEdit).
			/// A model whose one bool is an ...able and that sends a command of its own (an On... method) gates
			/// by it its commands but its requests (selectable: OnSetTrain and the OnChangeTrain it raises, not
			/// OnRequestClose; IsBoostableFishing: OnFishingBoost). A model's unlocked (isUnlocked) gates its commands but its
			/// requests as the lock over its row would (NpcQuestViewModel: StartNpcQuest of a stage not yet open).
			/// </summary>
			PropertyInfo Can(string command)
			{
				var name = command.StartsWith("On") ? command.Substring(2) : command;
				var bools = m_type.GetProperties(MEMBERS).Where(p => p.PropertyType == typeof(bool)).ToList();
				return m_type.GetProperty("can" + name, MEMBERS) ?? m_type.GetProperty("isShow" + name, MEMBERS)
					?? m_type.GetProperty("IsShow" + name + "Button", MEMBERS)
					?? bools.FirstOrDefault(p => Consonants(p.Name) == Consonants("is" + name + "able"))
					?? (bools.Count == 1 && bools[0].Name.ToLowerInvariant().Contains("able") && !command.StartsWith("OnRequest")
						&& Commands(m_type).Any(c => m_type.GetMethods(MEMBERS).Any(m => m.Name == c)) ? bools[0] : null)
					?? (command.StartsWith("OnRequest") ? null : bools.FirstOrDefault(p => p.Name == "unlocked" || p.Name == "isUnlocked"));
			}

			/// <summary>
			/// The button shows only while the model's can is true (an ActiveBinder); its context refreshes it
			/// every frame, hidden too (m_hidePeriodic): a time run out opens it.
			/// </summary>
			static void Gate(GameObject button, PropertyInfo can)
			{
				var gate = button.AddComponent<ActiveBinder>();
				SetField(gate, "m_targetPath", can.Name);
				SetField(gate, "m_hidePeriodic", true);
			}

			static string Consonants(string name)
			{
				return new string(name.ToLowerInvariant().Where(c => "aeiouy".IndexOf(c) < 0).ToArray());
			}

			/// <summary>
			/// On a panel, for a list of models that are not view models, a row for each (named after the
			/// list and its index, as a binding path names it: presents#0) with a button for each
			/// command of the view model that takes an argument, which hands it the model (a
			/// BindingDataCommander); rows come and go with the list's models.
			/// </summary>
			void ModelRows(ViewModel model)
			{
				var commands = m_type.GetFields(MEMBERS).Where(f => f.FieldType == typeof(CommandWithArg)).Select(f => f.Name).ToList();
				if (commands.Count == 0 || item) return;
				foreach (var property in m_type.GetProperties(MEMBERS).Where(p => p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(string)
					&& typeof(System.Collections.IEnumerable).IsAssignableFrom(p.PropertyType) && !ListsOf(m_type).Any(x => x.Key == p)))
				{
					var models = ((System.Collections.IEnumerable)property.GetValue(model) ?? new object[0]).Cast<object>().Count();
					for (var i = 0; i < models || transform.Find(property.Name + "#" + i) != null; i++)
					{
						var row = transform.Find(property.Name + "#" + i);
						if (i >= models) Destroy(row.gameObject);
						if (i >= models || row != null) continue;
						row = new GameObject(property.Name + "#" + i).transform;
						row.parent = transform;
						row.localPosition = new Vector3(-240, m_rows - STEP * i, 0);
						foreach (var command in commands)
						{
							var button = UIButton(row.gameObject, command);
							button.GetComponent<BoxCollider>().size = new Vector3(WIDTH, HEIGHT, 1);
							button.transform.localPosition = new Vector3(160 * commands.IndexOf(command), 0, 0);
							var commander = button.AddComponent<BindingDataCommander>();
							SetField(commander, "m_targetPath", row.name);
							SetField(commander, "m_command", command);
						}
						m_made.Add(row.gameObject);
					}
				}
			}

			void Start()
			{
				var panel = GetComponent<PanelBase>();
				if (panel != null) Receivers(panel);
			}

			/// <summary>
			/// A button for each method that the panel's class gives its buttons to call, one
			/// without arguments that is protected (PanelGeneralConfirm's Ok, Ok2 and Cancel) or
			/// public and named On... or Request... (PanelSetUserComment's OnInputComment,
			/// BasicPanel's RequestClose), named after it, unless a button of the panel calls it.
			/// </summary>
			void Receivers(PanelBase panel)
			{
				var messages = new[] { "Awake", "Start", "Update", "LateUpdate", "OnEnable", "OnDisable", "OnDestroy" };
				var called = GetComponentsInChildren<Button>(true).Select(b => b.Method).ToList();
				foreach (var method in panel.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => (m.IsFamily || m.IsPublic && (m.Name.StartsWith("On") || m.Name.StartsWith("Request"))) && !m.IsVirtual && !m.IsSpecialName
						&& m.GetParameters().Length == 0 && !messages.Contains(m.Name) && !called.Contains(m.Name) && m.DeclaringType != typeof(PanelBase) && m.DeclaringType != typeof(Panel)))
				{
					var button = UIButton(gameObject, method.Name);
					button.GetComponent<BoxCollider>().size = new Vector3(WIDTH, HEIGHT, 1);
					button.GetComponent<Button>().InjectHandler(gameObject, method.Name);
					Place(button);
				}
			}

			/// <summary>
			/// The panel's Button fields, and its GameObject fields named ...Button, that have no
			/// collider yet.
			/// </summary>
			void FieldButtons(PanelBase panel, List<string> commands)
			{
				foreach (var field in SerializedFields(panel.GetType()))
				{
					var value = field.GetValue(panel);
					var go = value is Button ? ((Button)value).gameObject : field.Name.EndsWith("Button") ? value as GameObject : null;
					if (go == null || go.GetComponent<Collider>() != null) continue;
					go.name = field.Name.TrimStart('_').Replace("m_", string.Empty);
					go.layer = LayerMask.NameToLayer("GameUI");
					go.AddComponent<BoxCollider>().size = new Vector3(WIDTH, HEIGHT, 1);
					if (go.GetComponent<Button>() == null) go.AddComponent<Button>();
					var command = commands.FirstOrDefault(x => string.Equals(x, "On" + go.name, StringComparison.OrdinalIgnoreCase));
					if (command != null) go.AddComponent<ClickCommander>().Set(command);
					Place(go);
				}
			}

			/// <summary>
			/// The properties of a view model type that list view models, with the type listed.
			/// </summary>
			static IEnumerable<KeyValuePair<PropertyInfo, Type>> ListsOf(Type type)
			{
				return type.GetProperties(MEMBERS).Where(p => p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(string))
					.Select(p => new KeyValuePair<PropertyInfo, Type>(p, p.PropertyType.GetInterfaces().Concat(new[] { p.PropertyType })
						.Where(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
						.Select(t => t.GetGenericArguments()[0]).FirstOrDefault(t => typeof(ViewModel).IsAssignableFrom(t))))
					.Where(x => x.Value != null);
			}

			/// <summary>
			/// A ListBinder over a Scroller below the buttons for each property that lists view
			/// models: on a panel a column of rows as high as their buttons and lists, from the
			/// grid's left edge; in a list item (a row of cells) a line of cells beside each other
			/// for each list, one below the other.
			/// </summary>
			void Lists()
			{
				// A panel shown over others (not the HUD, locked meanwhile) lays its lists below their buttons and rows, as its own buttons keep off them.
				var panel = item ? null : GetComponentInParent<PanelBase>();
				foreach (var c in panel == null ? new BoxCollider[0] : FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>()
					.Where(c => c.gameObject.layer == LayerMask.NameToLayer("GameUI") && c.GetComponentInParent<PanelBase>() != null && c.GetComponentInParent<PanelBase>() != panel
						&& (GameUI.Instance == null || !c.transform.IsChildOf(GameUI.Instance.transform))))
				{
					m_bottom = Math.Min(m_bottom, c.transform.position.y + c.center.y - c.size.y / 2 - transform.position.y);
				}
				foreach (var pair in ListsOf(m_type))
				{
					var property = pair.Key;
					var lines = pair.Value == typeof(ViewModel) ? 3 : Math.Max(1, (Commands(pair.Value).Count() + 3) / 4) + ListsOf(pair.Value).Count();
					var list = new GameObject(property.Name);
					list.SetActive(false);
					list.transform.parent = transform;
					list.transform.localPosition = new Vector3(0, m_bottom - STEP, 0);
					if (item) m_bottom -= STEP;
					list.AddComponent<BoxCollider>().size = Vector3.zero;
					var target = new GameObject("Items");
					target.transform.parent = list.transform;
					var scroller = list.AddComponent<Scroller>();
					scroller.ScrollTarget = target;
					scroller.Vartical = !item;
					var binder = list.AddComponent<ListBinder>();
					SetField(binder, "m_targetPath", property.Name);
					SetField(binder, "m_elementPrefab", Resources.Load("Player/ListItem"));
					SetField(binder, "m_offset", new Vector3(item ? -80 : -240, 0, 0));
					SetField(binder, "m_size", item ? 160 : STEP * lines);
					list.SetActive(true);
					m_made.Add(list);
				}
			}

			/// <summary>
			/// On a panel, for each property named select... that holds one view model (the selected
			/// item) of a type not bound above, a part named after it whose BindingContext a ContextBinder binds to that
			/// model, with the CommandButtons of its commands (selectDevelopment/OnDevelop); on the HUD, so for each
			/// one that the game sets (a public setter: GameViewModel.bet, the bet window, bet/OnBet).
			/// </summary>
			void Parts()
			{
				var above = new List<Type>();
				var hud = GetComponent<GameUI>() != null;
				for (var t = transform; t != null; t = t.parent)
				{
					var context = t.GetComponent<BindingContext>();
					if (context != null && context.viewModel != null) above.Add(context.viewModel.GetType());
				}
				foreach (var property in m_type.GetProperties(MEMBERS).Where(p => p.GetIndexParameters().Length == 0 && (p.Name.StartsWith("select") || hud && p.GetSetMethod() != null) && typeof(ViewModel).IsAssignableFrom(p.PropertyType)
					&& p.DeclaringType != typeof(ViewModel) && !above.Contains(p.PropertyType)))
				{
					var part = new GameObject(property.Name);
					part.SetActive(false);
					part.transform.parent = transform;
					part.transform.localPosition = Vector3.zero;
					part.AddComponent<BindingContext>();
					SetField(part.AddComponent<ContextBinder>(), "m_targetPath", property.Name);
					part.AddComponent<CommandButtons>();
					part.SetActive(true);
					m_made.Add(part);
				}
			}

			/// <summary>
			/// The i-th place of the grid, from the top left of the screen.
			/// </summary>
			internal static Vector3 Grid(int i)
			{
				return new Vector3(s_columns[i % s_columns.Length], 500 - STEP * (i / s_columns.Length), 0);
			}

			/// <summary>
			/// Puts the button at the first place of the grid where it covers no other button on
			/// the screen (those of the HUD only on the HUD, which is locked while a panel shows).
			/// The grid is the panel's, where a part of it (a pop-up the panel moves by a row) lies.
			/// The HUD's own buttons keep to the screen's edges, its top quarter and its outer
			/// columns, and leave the city between them to the grid input's taps (a walking mob).
			/// </summary>
			void Place(GameObject button)
			{
				var hud = GameUI.Instance;
				var edges = hud != null && hud.gameObject == gameObject;
				// A part of the HUD (a window) keeps off the HUD's buttons, those shown later too.
				var part = hud != null && hud.gameObject != gameObject && transform.IsChildOf(hud.transform);
				var others = GetComponentsInChildren<BoxCollider>(true).Concat(FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>()
					.Where(c => hud == null || hud.gameObject == gameObject || !c.transform.IsChildOf(hud.transform)))
					.Concat(part ? hud.GetComponentsInChildren<BoxCollider>(true) : new BoxCollider[0])
					.Where(c => c.gameObject != button && c.gameObject.layer == button.layer).ToList();
				var panel = GetComponentInParent<PanelBase>();
				for (var i = 0; ; i++)
				{
					if (edges && Grid(i).y < Screen.height / 4 && Math.Abs(Grid(i).x) < s_columns.Max()) continue;
					var place = (panel == null ? transform : panel.transform).position + Grid(i);
					if (others.Any(c => Math.Abs(c.transform.position.x + c.center.x - place.x) * 2 < c.size.x + WIDTH && Math.Abs(c.transform.position.y + c.center.y - place.y) * 2 < c.size.y + HEIGHT)) continue;
					button.transform.position = place;
					m_bottom = Math.Min(m_bottom, place.y - transform.position.y);
					return;
				}
			}
		}
	}
}
