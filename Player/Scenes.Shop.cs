// Part of the Player: the shop's list item, the building shown while placing one, the buttons
// that confirm the placement and the spinners of the purchase's birthday, which Unity would read
// from their prefabs and from the scene "game".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using President.Models.Defs;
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
			// A product's row of the produce panel (PanelItem): ProductTab with its BindingContext,
			// and a button over it that sends the tab its OnProduct; the button takes the name of
			// the item it makes.
			Engine.RegisterPrefab("Panels/ProductTab", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var tab = Add(go, "ProductTab");
				if (tab == null) return;
				Wire(tab, tab, 0);
				var produce = UIButton(go, "ProduceButton");
				var button = produce.GetComponent(FindType("Button", true));
				button.GetType().GetField("Receiver").SetValue(button, go);
				button.GetType().GetField("Method").SetValue(button, "OnProduct");
				produce.AddComponent<NamedAfterItem>();
			});
			// A gold pack's tab (PanelBuild.AddPurchaseTab): ExchangeTab with its BindingContext, and
			// its buy button, which sends Purchase.
			Engine.RegisterPrefab("Panels/ChargeTab", go =>
			{
				Add(go, "President.Binders.BindingContext");
				Add(go, "ExchangeTab");
				SetField(Add(UIButton(go, "PurchaseButton"), "President.Binders.ClickCommander"), "m_command", "Purchase");
			});
			// A panel whose prefab holds spinners (BirthPanel's year and month, which the purchase's
			// birthday asks for): each lists its view model's list named after it (m_yearSpinner:
			// years) through a SpinnerBinder, over a grid of its slots side by side, and reports the
			// item it turns to to the panel's OnUpdate... (OnUpdateYear). An item is named after the
			// number it shows and hands its Button to the panel's OnClickItem, which turns to it.
			foreach (var type in s_gameAssembly.GetTypes().Where(t => typeof(Panel).IsAssignableFrom(t) && SerializedFields(t).Any(f => f.FieldType == typeof(Spinner))))
			{
				Engine.RegisterPrefab("Panels/" + type.Name, go =>
				{
					Add(go, "President.Binders.BindingContext");
					var panel = (Component)go.AddComponent(type);
					Wire(panel, panel, 0);
					var spinners = SerializedFields(type).Where(f => f.FieldType == typeof(Spinner)).Select(f => (Spinner)f.GetValue(panel)).ToList();
					foreach (var spinner in spinners)
					{
						var name = spinner.name.Replace("Spinner", string.Empty);
						SetField(spinner, "Receiver", go);
						SetField(spinner, "Method", "OnUpdate" + char.ToUpper(name[0]) + name.Substring(1));
						SetField(spinner, "SpinDamping", AnimationCurve.Linear(0, 0, 1, 1));
						SetField(spinner, "ScrollToSpeed", 2f);
						spinner.InvisiablePosition.localPosition = new Vector3(0, -2000, 0);
						// 40 slots, four a row in the items' order, the chosen one in the 21st: the 20 items
						// before it and 18 after it are in reach (the last slot is filled only as it turns).
						spinner.SpinPosition = new Transform[40];
						for (var i = 0; i < spinner.SpinPosition.Length; i++)
						{
							var slot = spinner.SpinPosition[(i + 20) % 40] = new GameObject("Slot" + i).transform;
							slot.parent = spinner.transform;
							slot.localPosition = new Vector3(-290 + 320 * spinners.IndexOf(spinner) + 75 * (i % 4), -60 - 48 * (i / 4), 0);
						}
						var binder = Add(spinner.gameObject, "President.Binders.SpinnerBinder");
						SetField(binder, "m_targetPath", name + "s");
						SetField(binder, "m_itemPrefab", Resources.Load("Player/SpinnerItem"));
					}
					UseUICamera(panel);
				});
			}
			Engine.RegisterPrefab("Player/SpinnerItem", go =>
			{
				go.layer = LayerMask.NameToLayer("GameUI");
				go.AddComponent<BoxCollider>().size = new Vector3(70, 44, 1);
				go.AddComponent<Button>();
				Add(go, "President.Binders.BindingContext");
				go.AddComponent<SpinnerItem>();
				go.AddComponent<NamedAfterItem>();
				go.AddComponent<SpinnerItemClick>();
			});
			// The building a bought or moved one shows while it is placed (and an event's, the gold mine)
			// is a building view as the city's are, over a box collider on the Temporary layer that the
			// grid input's drags grab, less what a tap on a building of the city runs, which reads its
			// BuildingModel: the info balloon and the tap's sound.
			Engine.RegisterPrefab("Player/TemporaryBuilding", go =>
			{
				go.layer = LayerMask.NameToLayer("Temporary");
				go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
				BuildingView(go);
				foreach (var handler in new[] { "BuildingInfoController", "SoundController" })
				{
					UnityEngine.Object.DestroyImmediate(go.GetComponent(FindType("President.Grid." + handler, true)));
				}
			});
		}

		/// <summary>
		/// The shop's category menu: a Spinner that turns to a category and then sends its index
		/// to the panel's Menu, over one item per category group (a SpinnerItem and a button named
		/// after the group), each at the slot of its distance from the chosen one: a grid below
		/// the shop's list, so that every item stays in reach.
		/// </summary>
		static void ShopMenu(GameObject menu, GameObject panel)
		{
			var spinner = menu.AddComponent<Spinner>();
			SetField(spinner, "Receiver", panel);
			SetField(spinner, "Method", "Menu");
			SetField(spinner, "SpinDamping", AnimationCurve.Linear(0, 0, 1, 1));
			// Slow enough that the turn stops on the chosen item rather than past it.
			SetField(spinner, "ScrollToSpeed", 2f);
			var groups = Def<StoreCategoryGroupDef>.GetAll().ToList();
			// An item stays in its slot while the slot beyond it (the way the menu turns) exists.
			var slots = groups.Count + 1;
			spinner.SpinPosition = new Transform[2 * slots];
			for (var i = -slots; i < slots; i++)
			{
				var slot = new GameObject("Slot" + i).transform;
				slot.parent = menu.transform;
				slot.localPosition = new Vector3(-240 + 160 * ((i + slots) % 4), -150 - 60 * ((i + slots) / 4), 0);
				spinner.SpinPosition[i < 0 ? spinner.SpinPosition.Length + i : i] = slot;
			}
			var items = new List<GameObject>();
			foreach (var group in groups)
			{
				var item = UIButton(menu, group.name);
				item.transform.parent = null;
				item.GetComponent<BoxCollider>().size = new Vector3(150, 50, 1);
				item.AddComponent<SpinnerItem>();
				item.AddComponent<MenuItem>().index = items.Count;
				items.Add(item);
			}
			SetField(spinner, "__objects", items);
			Wire(spinner, spinner, 0);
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
	/// One category of the shop's menu, at its index and named after it: a click hands its Button to the shop
	/// panel's OnMenu, which turns the menu to it.
	/// </summary>
	public class MenuItem : MonoBehaviour
	{
		public int index;

		void Awake()
		{
			GetComponent<SpinnerItem>().index = index;
			name = name.Replace("(Clone)", string.Empty);
			var button = GetComponent<Button>();
			button.OnClicked += () => GetComponentInParent<PanelBuild>().gameObject.SendMessage("OnMenu", button);
		}
	}

	/// <summary>
	/// An item of a panel's spinner: a click hands its Button to the panel's OnClickItem.
	/// </summary>
	public class SpinnerItemClick : MonoBehaviour
	{
		void Awake()
		{
			var button = GetComponent<Button>();
			button.OnClicked += () => GetComponentInParent<Panel>().gameObject.SendMessage("OnClickItem", button);
		}
	}

	/// <summary>
	/// Names its object after the shop item that the BindingContext above it shows (its name,
	/// "BUILDING_HOUSE", or the number it shows, "1985"), so a tap can pick the item.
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
				var property = model == null ? null : model.GetType().GetProperty("name") ?? model.GetType().GetProperty("itemName") ?? model.GetType().GetProperty("numberText");
				var name = property == null ? null : property.GetValue(model) as string;
				if (!string.IsNullOrEmpty(name)) gameObject.name = name;
				return;
			}
		}
	}
}
