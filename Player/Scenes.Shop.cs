// Part of the Player: the shop's list item, the building shown while placing one and the buttons
// that confirm the placement, which Unity would read from their prefabs and from the scene "game".
using System;
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The shop's building tab, which PanelBuild copies for each item it lists: BuildingTab with
		/// its BindingContext (and the ColorUpdate of its highlight), and a button over it that sends
		/// OnSelect to the item's view model; the button takes the name of the item it shows.
		/// </summary>
		static void RegisterShop()
		{
			Engine.RegisterPrefab("Panels/BuildingTab", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var tab = Add(go, "BuildingTab");
				if (tab == null) return;
				Wire(tab, tab, 0);
				((Component)tab.GetType().GetField("HighlightAnimator").GetValue(tab)).gameObject.AddComponent(FindType("ColorUpdate", true));
				var select = UIButton(go, "SelectButton");
				var commander = Add(select, "President.Binders.ClickCommander");
				SetField(commander, "m_command", "OnSelect");
				select.AddComponent<NamedAfterItem>();
			});
			// The building a bought one shows while it is placed is a building view as the city's are.
			Engine.RegisterPrefab("Player/TemporaryBuilding", BuildingView);
		}

		/// <summary>
		/// GameUI's confirm, cancel, rotate, store, stop and complete-now buttons of a placement,
		/// below the HUD, each a button on the GameUI layer that the placing mode injects its
		/// handler into.
		/// </summary>
		static void ConstructButtons(GameObject gameUI)
		{
			var uiType = FindType("GameUI", false);
			if (gameUI == null || uiType == null) return;
			var buttons = uiType.GetField("ConstructButton").GetValue(gameUI.GetComponent(uiType)) as Component;
			if (buttons == null) return;
			// Attept, Cancel and Rotation, then Storage, Stop and CompleteNow above them.
			var i = 0;
			foreach (var field in buttons.GetType().GetFields())
			{
				var button = field.GetValue(buttons) as Component;
				if (button == null) continue;
				button.gameObject.layer = LayerMask.NameToLayer("GameUI");
				button.gameObject.AddComponent<BoxCollider>().size = new Vector3(180, 80, 1);
				button.transform.localPosition = new Vector3(-200 + 200 * (i % 3), -490 + 100 * (i / 3), 0);
				i++;
			}
		}

		/// <summary>
		/// GridFacade's temporary building is a prefab, not a scene object; the building
		/// parameters hold the building animations (blank ones here).
		/// </summary>
		static void TemporaryBuilding(GameObject gridFacade)
		{
			var type = FindType("President.Grid.GridFacade", false);
			var buildingType = FindType("President.Grid.Building", false);
			if (gridFacade == null || type == null || buildingType == null) return;
			var facade = gridFacade.GetComponent(type);
			SetField(facade, "m_temporaryBuildingPrefab", Resources.Load("Player/TemporaryBuilding", buildingType));
			var parameters = type.GetField("m_buildingParameters", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(facade);
			Wire(parameters.GetType().GetField("buildingAnimationPlayer").GetValue(parameters), facade, 0);
		}
	}

	/// <summary>
	/// Names its object after the shop item that the BindingContext above it shows (its name,
	/// "BUILDING_HOUSE"), so a tap can pick the item.
	/// </summary>
	public class NamedAfterItem : MonoBehaviour
	{
		void LateUpdate()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var context = t.gameObject.GetComponent(Type.GetType("President.Binders.BindingContext, President"));
				if (context == null) continue;
				var model = context.GetType().GetProperty("viewModel").GetValue(context);
				var name = model == null ? null : model.GetType().GetProperty("name").GetValue(model) as string;
				if (!string.IsNullOrEmpty(name)) gameObject.name = name;
				return;
			}
		}
	}
}
