// Part of the Player: the city's building view, its button row and the level-up screen, which
// Unity would read from their prefabs.
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The city's building view ("Player/Building"): a Building over a box collider on the Grid
		/// layer, which the grid input's ray casts hit (the sprite's own collider comes with its
		/// art); and the level-up screen.
		/// </summary>
		static void RegisterBuildingParts()
		{
			Engine.RegisterPrefab("Player/Building", go =>
			{
				go.layer = LayerMask.NameToLayer("Grid");
				go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
				AddWired(go, "President.Grid.Building");
			});
			// The level-up screen's info button sends OnClickInfo to its view model.
			Engine.RegisterPrefab("Panels/BuildingLevelUpPanel", go => CommandPanel(go, "President.Views.PanelBuildingLevelUp", "info", "OnClickInfo"));
		}

		/// <summary>
		/// The button row GameUI shows over a selected building (InformationButtons): a button a
		/// command, tagged with the name GameUI shows it by, each sending its command to the game
		/// view model. The row collects its buttons as it wakes, so they are made with the scene.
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
			var commands = new[] { "levelup", "OnLevelUp", "levelup2", "OnLevelUp", "upgrade", "OnUpgrade", "upgrade2", "OnUpgrade" };
			for (int i = 0; i < commands.Length; i += 2)
			{
				var button = UIButton(row, commands[i]);
				button.tag = commands[i];
				// A click on the row is no click on the panel, which would drop the selection the
				// command acts on.
				var control = button.GetComponent(FindType("Button", true));
				control.GetType().GetField("DisablePanelClick").SetValue(control, true);
				var animated = Add(button, "President.UI.AnimatedButton");
				animated.GetType().GetField("order").SetValue(animated, i / 2);
				var commander = Add(button, "President.Binders.ClickCommander");
				commander.GetType().GetMethod("Set").Invoke(commander, new object[] { commands[i + 1] });
			}
			// Placed once its buttons are made at its origin (a child keeps its world point as it is
			// parented).
			row.transform.localPosition = new Vector3(0, -400, 0);
		}

		/// <summary>
		/// GridFacade copies the building prefab, a prefab and not a scene object, for each
		/// building of the city.
		/// </summary>
		static void BuildingPrefab(GameObject gridFacade)
		{
			var type = FindType("President.Grid.GridFacade", false);
			var buildingType = FindType("President.Grid.Building", false);
			if (gridFacade == null || type == null || buildingType == null) return;
			SetField(gridFacade.GetComponent(type), "m_buildingPrefab", Resources.Load("Player/Building", buildingType));
		}
	}
}
