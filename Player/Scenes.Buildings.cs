// Part of the Player: the city's building view, its button row and the level-up screen, which
// Unity would read from their prefabs.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The city's building view ("Player/Building"): a Building over a box collider on the Grid
		/// layer, which the grid input's ray casts hit (the sprite's own collider comes with its
		/// art); the level-up and evolution screens.
		/// </summary>
		static void RegisterBuildingParts()
		{
			Engine.RegisterPrefab("Player/Building", go =>
			{
				go.layer = LayerMask.NameToLayer("Grid");
				go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
				BuildingView(go);
			});
			// The level-up screen's info button sends OnClickInfo to its view model.
			Engine.RegisterPrefab("Panels/BuildingLevelUpPanel", go => CommandPanel(go, "President.Views.PanelBuildingLevelUp", "info", "OnClickInfo"));
			// The recycle labo's evolution screen: its button sends Evolution to its view model; the
			// state finds its effect and the effect's success and miss parts by their path.
			Engine.RegisterPrefab("Panels/ItemSmeltingPanel", go =>
			{
				CommandPanel(go, "President.Views.PanelBuildingConvert", "EvolutionButton", "Evolution");
				var effect = go.transform;
				foreach (var part in new[] { "completable", "animator", "Scouring_all" })
				{
					var child = new GameObject(part).transform;
					child.parent = effect;
					effect = child;
				}
				new GameObject("Sucsess").transform.parent = effect;
				new GameObject("Miss").transform.parent = effect;
			});
		}

		/// <summary>
		/// A building's view: the Building and every BuildingHandler the game has (the most derived
		/// of each line), which the Building keeps for the models each is capable for; the coin
		/// and area effects the code finds beside them; the renderer hook of its art.
		/// </summary>
		static void BuildingView(GameObject go)
		{
			AddWired(go, "President.Grid.Building");
			var own = go.transform.Cast<Transform>().ToList();
			var handler = FindType("President.Grid.BuildingHandler", true);
			if (handler == null) return;
			var handlers = s_gameAssembly.GetTypes().Where(t => handler.IsAssignableFrom(t) && !t.IsAbstract).ToList();
			foreach (var type in handlers.Where(t => !handlers.Any(d => d.BaseType == t)))
			{
				AddWired(go, type.FullName);
			}
			// The gold mine's host is the mine that claims the building as it comes, no part of it.
			var mine = go.GetComponent(FindType("President.Grid.GoldMineController", true));
			if (mine != null)
			{
				UnityEngine.Object.DestroyImmediate(go.transform.Find("host").gameObject);
				mine.GetType().GetField("host").SetValue(mine, null);
			}
			// A handler's icons (the producer's, the active skill's) are balloons over the building:
			// an Animator and a button named after the icon that the grid input's taps reach; each
			// carries the controller named after it (coinIcon a CoinIconController, itemIcon an
			// ItemIconController). The producer's dialogs hold the Button they
			// hand their taps to, the producing one its ProducingDialog.
			var produce = go.GetComponent(FindType("President.Grid.ProduceController", true));
			foreach (var dialog in new[] { "startDialog", "producingDialog" })
			{
				var balloon = produce == null ? null : produce.GetType().GetField(dialog).GetValue(produce) as GameObject;
				if (balloon == null) continue;
				Add(balloon, "Button");
				if (dialog == "producingDialog") AddWired(balloon, "President.Grid.ProducingDialog");
			}
			foreach (var balloon in go.GetComponents(handler).SelectMany(h => h.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Icon")).Select(f => f.GetValue(h) as GameObject)))
			{
				if (balloon == null) continue;
				balloon.AddComponent<Animator>();
				var controller = "President.Grid." + char.ToUpper(balloon.name[0]) + balloon.name.Substring(1) + "Controller";
				if (FindType(controller, false) != null) Add(balloon, controller);
				var button = new GameObject(balloon.name);
				button.transform.parent = balloon.transform;
				button.layer = LayerMask.NameToLayer("Grid");
				button.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
				Add(button, "Button");
			}
			// What the wiring made for the handlers' fields are the prefabs they copy (icons, bars,
			// dialogs), not parts of the building.
			foreach (var part in go.transform.Cast<Transform>().Except(own))
			{
				part.gameObject.SetActive(false);
			}
			AddWired(go, "President.Grid.CoinEffectController");
			AddWired(go, "President.Grid.AreaEffectAnimator");
			AddWired(go, "President.Grid.BuildingHandlers.MoveArrowViewController");
			var hook = new GameObject("RendererHook");
			hook.transform.parent = go.transform;
			Add(hook, "President.RendererHook");
		}

		/// <summary>
		/// The button row GameUI shows over a selected building (InformationButtons): a button for
		/// each tag GameUI.ShowInformationButtons shows, named and tagged after it. The level-up and
		/// upgrade buttons send their command to the game view model, the others call the GameUI
		/// method of their act on the selected building. The row collects its buttons as it wakes,
		/// so they are made with the scene.
		/// </summary>
		static void InformationButtons(GameObject gameUI)
		{
			var uiType = FindType("GameUI", false);
			if (gameUI == null || uiType == null) return;
			var row = new GameObject("InformationButtons");
			row.transform.parent = gameUI.transform;
			var buttons = Add(row, "President.UI.AnimatedButtons");
			SetField(buttons, "m_size", 200f);
			SetField(buttons, "m_showTime", 0.3f);
			SetField(buttons, "m_curve", AnimationCurve.Linear(0, 0, 1, 1));
			SetField(buttons, "m_curveback", AnimationCurve.Linear(0, 0, 1, 1));
			SetField(gameUI.GetComponent(uiType), "InformationButtons", buttons);
			var commands = new[]
			{
				"levelup", "OnLevelUp", "levelup2", "OnLevelUp", "upgrade", "OnUpgrade", "upgrade2", "OnUpgrade",
				"move", "BuildingMove", "storage", "BuildingStorage", "complete", "ConfirmBoostBuilding",
				"full", "CoinBoostBuilding", "buyout", "ShowNpcPurchase", "stop", "ConfirmCancelBuilding",
				"recovery", "ConfirmRecoveryBuilding",
			};
			for (int i = 0; i < commands.Length; i += 2)
			{
				var button = UIButton(row, commands[i]);
				button.tag = commands[i];
				// Out of view until the row shows it, as Reposition leaves it.
				button.transform.localPosition = new Vector3(0, -2000, 0);
				// A click on the row is no click on the panel, which would drop the selection the
				// command acts on.
				var control = button.GetComponent(FindType("Button", true));
				control.GetType().GetField("DisablePanelClick").SetValue(control, true);
				var animated = Add(button, "President.UI.AnimatedButton");
				animated.GetType().GetField("order").SetValue(animated, i / 2);
				var command = commands[i + 1];
				if (command.StartsWith("On"))
				{
					var commander = Add(button, "President.Binders.ClickCommander");
					commander.GetType().GetMethod("Set").Invoke(commander, new object[] { command });
				}
				else
				{
					// GameUI's acts take the clicked button.
					Action click = () => gameUI.SendMessage(command, control);
					control.GetType().GetMethod("InjectHandler", new[] { typeof(Action) }).Invoke(control, new object[] { click });
				}
			}
			// Placed once its buttons are made (a child keeps its world point as it is parented).
			row.transform.localPosition = new Vector3(0, -400, 0);
		}

		/// <summary>
		/// GridFacade copies the building prefab, a prefab and not a scene object, for each
		/// building of the city (and of its objects). The handlers' prefabs in its building
		/// parameters (bars, buttons, effects) are wired whole.
		/// </summary>
		static void BuildingPrefab(GameObject gridFacade)
		{
			var type = FindType("President.Grid.GridFacade", false);
			var buildingType = FindType("President.Grid.Building", false);
			if (gridFacade == null || type == null || buildingType == null) return;
			var facade = gridFacade.GetComponent(type);
			Wire(facade, facade, 0);
			var parameters = type.GetField("m_buildingParameters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(facade);
			foreach (var block in parameters.GetType().GetFields().Select(f => f.GetValue(parameters)))
			{
				Wire(block, facade, 0);
				foreach (var prefab in block.GetType().GetFields().Select(f => f.GetValue(block)).OfType<Component>())
				{
					Wire(prefab, prefab, 0);
					BuildingBalloon(prefab);
					// A time bar reads the ProgressBar below it, on its bar.
					var bar = prefab.GetType().GetField("ProgressBar");
					if (bar != null) AddWired(((Transform)bar.GetValue(prefab)).gameObject, "ProgressBar");
					// A bar's complete button shows with its complete icon.
					var icon = prefab.GetType().GetField("CompleteIcon");
					var button = prefab.GetType().GetField("CompleteButton");
					if (icon != null && button != null) ((Component)button.GetValue(prefab)).transform.parent = ((GameObject)icon.GetValue(prefab)).transform;
				}
				// A handler's button over the building (the promotion's complete, rank-up and level-up
				// buttons, the depot's exchange button) holds the Button it hands its handler to; the
				// promotion's complete button, shown once a level-up or rank-up is done, on a collider
				// the grid input's taps reach (the others would catch the taps meant for the bar).
				foreach (var field in block.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name.EndsWith("Button")))
				{
					var button = field.GetValue(block) as GameObject;
					if (button == null || button.GetComponentInChildren(FindType("Button", true)) != null) continue;
					if (field.Name == "completeButton")
					{
						button.layer = LayerMask.NameToLayer("Grid");
						button.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
					}
					Add(button, "Button");
				}
			}
			foreach (var field in new[] { "m_buildingPrefab", "m_objectBuildingPrefab" })
			{
				SetField(gridFacade.GetComponent(type), field, Resources.Load("Player/Building", buildingType));
			}
		}
	}
}
