// Part of the Player: the scenes the game loads, which Unity would read from its scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	/// <summary>
	/// Builds the scenes "main" (Main and the services the game finds with FindObjectOfType /
	/// Instance), "game" (the grid, its camera tagged MainCamera, the game UI, the tutorial) and
	/// "tests" (Main, the services and the in-game TestRunner). The game's types are named, not
	/// referenced, so the Player builds whatever part of the game compiles; a type that is not in
	/// the build is reported and left out.
	/// A scene object's serialized references that nothing set are filled as the scene file
	/// would have: a singleton with the one in the scene, any other object or component with a
	/// blank child object (carrying that component), strings with "", lists and arrays empty,
	/// serializable classes with a new instance.
	/// </summary>
	public static partial class Scenes
	{
		public const string MAIN = "main";
		public const string GAME = "game";
		public const string TESTS = "tests";

		/// <summary>
		/// Objects of "main": name, then the components.
		/// </summary>
		static readonly string[][] s_services =
		{
			new[] { "HTTP", "President.Networking.HTTP" },
			new[] { "ApiRequester", "President.Networking.ApiRequester" },
			new[] { "Credentials", "President.Networking.Credentials" },
			new[] { "ApiRegionManager", "President.ApiRegionManager" },
			new[] { "ActionSender", "President.ActionSender" },
			new[] { "AssetLoader", "President.AssetLoader" },
			new[] { "AssetDownloader", "President.AssetDownloader" },
			new[] { "DefManager", "President.App.DefManager" },
			new[] { "NativeReceiver", "President.NativeReceiver" },
			new[] { "MultiPlayManager", "President.Networking.MultiPlayManager" },
			new[] { "MultiPlayLogManager", "President.Networking.MultiPlayLogManager" },
			new[] { "FriendSocialManager", "President.Networking.FriendSocialManager" },
			new[] { "FramerateController", "President.FramerateController" },
			new[] { "SoftSleepDetector", "President.SoftSleepDetector" },
			new[] { "GUIEventQueue", "President.GUIEventQueue" },
			new[] { "DisplayManager", "DisplayManager" },
			new[] { "PanelManager", "President.Views.PanelManager" },
			new[] { "ConnectingView", "ConnectingView" },
			new[] { "SoundManager", "SoundManager" },
		};

		static readonly string[][] s_game =
		{
			new[] { "GridFacade", "President.Grid.GridFacade", "President.Grid.LayerManager", "President.Grid.BackBuildingViewManager",
			        "President.Grid.BuildingSpriteLoader", "President.Grid.EventPanelEffectController", "President.Grid.HuntEventHandler",
			        "President.Grid.PopulationVisualizationController", "President.Grid.OutOfBounds", "President.Grid.GridRotator",
			        "President.Grid.GridSelector",
			        // the parts GridFacade finds on its own object (it adds its MarkerController itself, and
			        // its modes, the manipulators, as it enters them)
			        "President.Grid.ActionVisualizer", "President.Grid.GridEffects", "President.Grid.StaffEffectTotalCollectCoin",
			        "President.Grid.VirtualBuildingPlacer" },
			// GameUI.ShowOverlook binds the overlook view model through the controller's BindingContext.
			new[] { "OverlookController", "President.Grid.OverlookController", "President.Binders.BindingContext" },
			new[] { "GameUI", "GameUI", "President.Binders.BindingContext" },
			new[] { "TutorialController", "President.Tutorial.TutorialController", "President.Tutorial.SpotlightController" },
			new[] { "BGManager", "BGManager" },
			new[] { "LayeredBatchingManager", "President.Batchings.LayeredBatchingManager" },
			new[] { "SlabPacker", "President.SpritePacker.SlabPacker" },
			new[] { "RendererHookManager", "President.RendererHookManager" },
			new[] { "SpriteCollectionHolder", "President.SpriteCollectionHolder" },
			new[] { "AttackerController", "AttackerController" },
			new[] { "MobController", "MobController" },
		};

		const int WIRE_DEPTH = 3;

		static Assembly s_gameAssembly;
		static readonly HashSet<string> s_reported = new HashSet<string>();
		static Type s_mainType;
		static MethodInfo s_getCurrentState;

		public static void Register()
		{
			s_gameAssembly = Assembly.Load(new AssemblyName("President"));

			Engine.RegisterScene(MAIN, BuildMain);
			Engine.RegisterScene(GAME, BuildGame);
			Engine.RegisterScene(TESTS, BuildTests);

			// Fade turns its own camera on and off.
			Engine.RegisterPrefab("Common/Fade", go =>
			{
				go.AddComponent<Camera>();
				AddWired(go, "President.Fade");
			});
			Engine.RegisterPrefab("Common/LetterBoxCamera", go =>
			{
				go.AddComponent<Camera>();
				AddWired(go, "LetterBox");
			});
			// The shop panel turns its category menu through the Spinner and SpinnerBinder that its
			// prefab carries on BuildingMenu (and binds through the prefab's BindingContext); a
			// blank placeholder would have neither.
			Engine.RegisterPrefab("Panels/BuildPanel", go =>
			{
				var menu = new GameObject("BuildingMenu");
				menu.transform.parent = go.transform;
				ShopMenu(menu, go);
				AddWired(menu, "President.Binders.SpinnerBinder");
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "PanelBuild");
				if (panel == null) return;
				panel.GetType().GetField("BuildingMenu").SetValue(panel, menu);
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
			// The alerts size their background through Foreground, a tk2dSlicedSprite in their prefabs.
			foreach (var alert in new[] { "Panels/GeneralAlertPanel", "Panels/GeneralRenameAlertPanel" })
			{
				Engine.RegisterPrefab(alert, go =>
				{
					var background = new GameObject("Foreground");
					background.transform.parent = go.transform;
					Add(go, "President.Binders.BindingContext");
					var panel = Add(go, "President.Views.PanelGeneralAlert");
					if (panel == null) return;
					panel.GetType().GetField("Foreground").SetValue(panel, background.AddComponent<tk2dSlicedSprite>());
					// OK is a button of the prefab that calls the alert's Ok, below the buttons of the
					// panels it covers.
					var ok = UIButton(go, "okButton");
					SendsTo(ok, go, "Ok", -450);
					SetField(panel, "okButton", ok.GetComponent(FindType("Button", true)));
					Wire(panel, panel, 0);
					UseUICamera(panel);
				});
			}
			// The mission panel names the marker of the HUD's mission button, which it shrinks into
			// as it closes, and the curve that scales the marker back up after.
			Engine.RegisterPrefab("Panels/MissionPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "PanelMission");
				if (panel == null) return;
				SetField(panel, "m_containerMarker", "BTN_MISSION");
				SetField(panel, "m_containerAnimation", AnimationCurve.Linear(0, 0, 1, 1));
				Wire(panel, panel, 0);
			});
			// The title panel: its start button sends OnStart to the TitleViewModel (a Button with a
			// ClickCommander, over a collider on the GameUI layer as the panel's raycast needs), and the
			// button that skips the opening movie.
			Engine.RegisterPrefab("Panels/TitlePanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.Views.TitlePanel");
				if (panel == null) return;
				var start = UIButton(go, "StartButton");
				var commander = Add(start, "President.Binders.ClickCommander");
				commander.GetType().GetField("m_command", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(commander, "OnStart");
				var skip = UIButton(go, "SkipButton");
				skip.transform.localPosition = new Vector3(0, -300, 0);
				panel.GetType().GetField("m_skipButton", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, skip.GetComponent(FindType("Button", true)));
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
			// The opening movie's prefab (a bundle) ends itself after the movie, which TitleState waits
			// for: AutoDestroy after the movie's length, none for the blank movie here.
			Engine.RegisterPrefab("Title/Opening", go => Add(go, "AutoDestroy"));
			// GridEffects loads its effects' prefabs from "GridEffects/" plus the type's name; each
			// carries the effect component its users acquire, with blank sprites and renderers.
			var effectTypes = FindType("President.Grid.GridEffects+Type", true);
			foreach (var effect in effectTypes == null ? new string[0] : Enum.GetNames(effectTypes))
			{
				var component = effect.StartsWith("AREA_EDGE") ? "President.Grid.AreaEdgeEffect"
					: effect.StartsWith("GROUND_EFFECT") ? "President.Grid.GroundEffect"
					: effect == "LINE_EFFECT" || effect == "DOTTED_LINE_EFFECT" ? "President.Grid.LineEffect"
					: effect == "ELECTRICITY_LINE_EFFECT" || effect == "WATER_LINE_EFFECT" ? "President.Grid.ResourceLineEffect"
					: "President.Grid.GridEffect";
				Engine.RegisterPrefab("GridEffects/" + effect, go => AddWired(go, component));
			}
			// The product-use screen's tab sets its info button (a Button over a sprite) back to
			// its normal view as it takes the item.
			Engine.RegisterPrefab("Panels/ProductUsePanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "PanelProductUse");
				if (panel == null) return;
				Wire(panel, panel, 0);
				var tab = (Component)panel.GetType().GetField("ProductTab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
				var info = (GameObject)tab.GetType().GetField("InfoButton").GetValue(tab);
				Add(info, "Button");
				info.AddComponent<tk2dSprite>();
				// The building tab it copies for each building the item serves: its button calls the
				// tab's Use, which hands the tab's building to the panel. What the wiring made for it is
				// the prefab the list copies (and shows), no part of the panel.
				var building = (Component)panel.GetType().GetField("BuildingTabPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
				SendsTo(UIButton(building.gameObject, "Use"), building.gameObject, "Use", 0);
				building.gameObject.SetActive(false);
				UseUICamera(panel);
			});
			// The performance settings' high-visual switches, which the state finds by their path.
			Engine.RegisterPrefab("Panels/PerformanceSettingsPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				foreach (var path in new[] { "Panel/visualControl/enableHighVisual/SwitchSingle/", "Panel/UIControl/enableHighVisual/SwitchSingle/" })
				{
					foreach (var name in new[] { "Switch_On", "Switch_Off" })
					{
						AddWired(Part(go, path + name), "DragButton");
					}
				}
				Add(go, "President.BasicPanel");
			});
			RegisterNamePanels();
			RegisterBuildingParts();
			RegisterPrefabs();
			// The talking characters (the level-up's announcer...) carry Character, and the Animator
			// of their body that the wiring gives it.
			foreach (var character in new[] { "Elizabeth_test", "BB", "Talkman" })
			{
				Engine.RegisterPrefab("TalkCharacters/" + character, go => AddWired(go, "President.TalkChara.Character"));
			}
			// The code casts an untyped Resources.Load of this path to RuntimeAnimatorController.
			Engine.RegisterResource("MapCharacter/CB_CharaAnim", () => new RuntimeAnimatorController());
			RegisterShop();
			RegisterCommands();
			RegisterSurprise();
			RegisterMobs();
			RegisterBattle();
			RegisterGacha();
		}

		static void BuildMain()
		{
			var objects = new List<GameObject>();
			objects.Add(Spawn("Main", "President.App.Main"));
			objects.AddRange(Services());
			Activate(objects);
		}

		static void BuildGame()
		{
			var objects = new List<GameObject>();
			var camera = Spawn("GridCamera");
			camera.tag = "MainCamera";
			// The city is drawn orthographically: GridCamera zooms through the orthographic size,
			// within its pinch limits.
			camera.AddComponent<Camera>().orthographic = true;
			// Its near plane lies before it, so it sees (and its taps reach) the city's far side,
			// which the grid lays out at negative depths (another area's arrows, at -2400).
			camera.GetComponent<Camera>().nearClipPlane = -100000f;
			var gridCamera = Add(camera, "President.Grid.GridCamera");
			SetField(gridCamera, "m_pinchMin", 100f);
			SetField(gridCamera, "m_pinchMax", 400f);
			// The camera's own parts, which it and GridInput find with GetComponent.
			Add(camera, "President.Grid.Blur");
			var blur = Add(camera, "President.Grid.GridCameraBlurController");
			if (gridCamera != null) gridCamera.GetType().GetField("blur").SetValue(gridCamera, blur);
			ScreenEffect(camera, gridCamera);
			objects.Add(camera);
			// The overlook camera, which OverlookController names and turns on in place of the grid
			// camera; it wakes now, so the wiring finds it as the scene's one.
			var overlook = new GameObject("OverlookCamera");
			overlook.AddComponent<Camera>();
			Add(overlook, "President.Grid.OverlookCamera");
			foreach (var spec in s_game)
			{
				objects.Add(Spawn(spec[0], spec.Skip(1).ToArray()));
			}
			// The overlook starts as the city is zoomed out to the grid camera's pinch limit.
			SetField(objects.First(x => x.name == "OverlookController").GetComponent(FindType("President.Grid.OverlookController", true)), "m_overLookStart", 400f);
			// GridInput wakes with the camera, first (GridFacade's manipulators set its mode in their
			// Awake), but updates after GameUI: it reads whether the UI took this frame's touch.
			Add(camera, "President.Grid.GridInput");
			HudElements(objects.FirstOrDefault(x => x.name == "GameUI"));
			objects.First(x => x.name == "GameUI").AddComponent<CommandButtons>();
			InformationButtons(objects.FirstOrDefault(x => x.name == "GameUI"));
			GameUIParts(objects.FirstOrDefault(x => x.name == "GameUI"), objects);
			MobPrefab(objects.FirstOrDefault(x => x.name == "MobController"));
			BuildingPrefab(objects.FirstOrDefault(x => x.name == "GridFacade"));
			SceneSingletons(objects);
			Activate(objects);
			CompleteMessagePanel(objects.FirstOrDefault(x => x.name == "TutorialController"));
			CompleteAreaArrows(objects.FirstOrDefault(x => x.name == "GameUI"));
			ModifyButton(objects.FirstOrDefault(x => x.name == "GameUI"));
			ConstructButtons(objects.FirstOrDefault(x => x.name == "GameUI"));
			TemporaryBuilding(objects.FirstOrDefault(x => x.name == "GridFacade"));
			ChatLog(objects.FirstOrDefault(x => x.name == "GameUI"));
			UseUICamera(objects.First(x => x.name == "GameUI").GetComponent(FindType("GameUI", true)));
		}

		/// <summary>
		/// The prefab or scene names no camera for the panel: it takes the display manager's UI
		/// camera at Start, which its taps are cast through.
		/// </summary>
		static void UseUICamera(Component panel)
		{
			var guiCamera = panel.GetType().GetField("GUICamera");
			var camera = guiCamera.GetValue(panel) as Component;
			if (camera != null) UnityEngine.Object.DestroyImmediate(camera.gameObject);
			guiCamera.SetValue(panel, null);
		}

		/// <summary>
		/// GameUI's parts the wiring leaves out: the confetti of its snow effect, whose particles it
		/// slows at Awake, and the in-app notification banner, which reads the login's settings each
		/// frame and so runs only once GridFacade.Activate shows the UI.
		/// </summary>
		static void GameUIParts(GameObject gameUI, List<GameObject> objects)
		{
			var type = FindType("GameUI", false);
			if (gameUI == null || type == null) return;
			var part = gameUI.transform;
			foreach (var name in new[] { "snowEffect", "Panel", "Confetti", "particleA" })
			{
				var child = new GameObject(name);
				child.transform.parent = part;
				part = child.transform;
			}
			part.gameObject.AddComponent<ParticleSystem>();
			SetField(gameUI.GetComponent(type), "snowEffect", gameUI.transform.Find("snowEffect").gameObject);
			var notification = Spawn("InAppNotificationController", "President.InAppNotificationController", "President.Binders.BindingContext");
			notification.transform.parent = gameUI.transform;
			objects.Add(notification);
		}

		/// <summary>
		/// MobController's mob prefab is a prefab ("Player/Mob"), not a scene object.
		/// </summary>
		static void MobPrefab(GameObject mobController)
		{
			var type = FindType("MobController", false);
			var mobType = FindType("President.Grid.Mob", false);
			if (mobController == null || type == null || mobType == null) return;
			type.GetField("MobPrefab").SetValue(mobController.GetComponent(type), Resources.Load("Player/Mob", mobType));
		}

		/// <summary>
		/// The tutorial's message panel prefab as the wiring leaves it lacks what lies deeper than
		/// WIRE_DEPTH: the text mesh (and edges, next icon) of its text box, and the camera anchor
		/// that TutorialController.SayDynamic points at the overlay camera.
		/// </summary>
		static void CompleteMessagePanel(GameObject tutorial)
		{
			var controllerType = FindType("President.Tutorial.TutorialController", false);
			var panelType = FindType("President.Tutorial.PanelTutorialMessage", false);
			if (tutorial == null || controllerType == null || panelType == null) return;
			var panel = controllerType.GetField("m_tutorialMessagePanel", BindingFlags.Instance | BindingFlags.NonPublic)
				.GetValue(tutorial.GetComponent(controllerType)) as Component;
			if (panel == null) return;
			var box = panelType.GetField("m_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel) as Component;
			if (box != null) Wire(box, box, 0);
			var anchor = new GameObject("anchor");
			anchor.transform.parent = panel.transform;
			anchor.AddComponent<tk2dCameraAnchor>();
		}

		/// <summary>
		/// The HUD's elements, one a behaviour, each named after it; the buttons of the screens a
		/// player opens send their command to the game view model (a Button with a ClickCommander),
		/// the buyout view's calls GameUI's BuildingBuyout (which every GameUI state hides), each
		/// at its own place so a tap reaches it: the first places of the grid that the HUD's other
		/// buttons take after them (CommandButtons), clear of the screen's middle column.
		/// </summary>
		static void HudElements(GameObject gameUI)
		{
			var behaviours = FindType("GameUIElement+Behaviour", false);
			if (gameUI == null || behaviours == null) return;
			var commands = new Dictionary<string, string>
			{
				{ "BTN_BUILD", "OnShop" }, { "STORAGE", "OnStorage" }, { "BTN_CONFIG", "OnSetUp" },
				{ "BTN_MISSION", "OnMission" }, { "BTN_PRESENT", "OnPresent" }, { "BTN_ITEM", "OnItem" },
				{ "BTN_BUYOUT_VIEW", "BuildingBuyout" },
			};
			var row = 0;
			foreach (var name in Enum.GetNames(behaviours))
			{
				GameObject element;
				string command;
				if (commands.TryGetValue(name, out command))
				{
					element = UIButton(gameUI, name);
					element.GetComponent<BoxCollider>().size = new Vector3(CommandButtons.WIDTH, CommandButtons.HEIGHT, 1);
					element.transform.localPosition = CommandButtons.Grid(row++);
					// GameUI's own act (BuildingBuyout, the buyout view's toggle) takes the clicked
					// button, as the building row's acts do.
					var control = element.GetComponent(FindType("Button", true));
					Action click = () => gameUI.SendMessage(command, control);
					if (FindType("GameUI", true).GetMethod(command) != null) control.GetType().GetMethod("InjectHandler", new[] { typeof(Action) }).Invoke(control, new object[] { click });
					else SetField(Add(element, "President.Binders.ClickCommander"), "m_command", command);
				}
				else
				{
					element = new GameObject(name);
					element.transform.parent = gameUI.transform;
				}
				// A window (the buy-out's, the active skill's) is bound to its view model: it shows
				// its commands' buttons.
				if (name.EndsWith("_WINDOW"))
				{
					Add(element, "President.Binders.BindingContext");
					element.AddComponent<CommandButtons>();
				}
				if (name == "BTN_MISSION") Add(element, "President.TransformMarker");
				// Each element holds the marker of what flies into it, named after it (GameUI's
				// stored building flies to STORAGE_GOAL).
				var goal = new GameObject(name + "_GOAL");
				goal.transform.parent = element.transform;
				goal.transform.localPosition = Vector3.zero;
				Add(goal, "President.TransformMarker");
				var component = Add(element, "GameUIElement");
				component.GetType().GetField("behaviour").SetValue(component, Enum.Parse(behaviours, name));
			}
		}

		/// <summary>
		/// GameUI's move button, outside the HUD elements: it sends BuildingModify to GameUI, which
		/// starts moving buildings, the mode in which GameUI shows the storage button. It keeps to the
		/// HUD's left column, as the HUD's buttons do, off the city's middle, where a building's bar
		/// (a battle's house) takes its taps.
		/// </summary>
		static void ModifyButton(GameObject gameUI)
		{
			var uiType = FindType("GameUI", false);
			if (gameUI == null || uiType == null) return;
			var button = uiType.GetField("BtnBuildingModity", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gameUI.GetComponent(uiType)) as Component;
			if (button == null) return;
			button.gameObject.layer = LayerMask.NameToLayer("GameUI");
			button.gameObject.AddComponent<BoxCollider>().size = new Vector3(CommandButtons.WIDTH, CommandButtons.HEIGHT, 1);
			button.transform.localPosition = new Vector3(-265, -250, 0);
			button.GetType().GetField("Receiver").SetValue(button, gameUI);
			button.GetType().GetField("Method").SetValue(button, "BuildingModify");
		}

		/// <summary>
		/// The area arrows' button prefab, which AreaDirectionArrowTab copies per direction, holds
		/// the arrow image (with the area's logo) and the locked and unlocked buttons: buttons in the
		/// city, which the grid input's taps reach, handing themselves to the tab's
		/// OnLockedAreaArrowButton and OnAreaArrowButton.
		/// </summary>
		static void CompleteAreaArrows(GameObject gameUI)
		{
			var uiType = FindType("GameUI", false);
			var tabType = FindType("AreaDirectionArrowTab", false);
			if (gameUI == null || uiType == null || tabType == null) return;
			var tab = uiType.GetField("AreaDirectionArrowButton").GetValue(gameUI.GetComponent(uiType)) as Component;
			if (tab == null) return;
			var button = tabType.GetField("arrowButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tab) as GameObject;
			if (button == null) return;
			var image = new GameObject("ArrowImage");
			image.transform.parent = button.transform;
			image.AddComponent<tk2dSprite>();
			var logo = new GameObject("LogoImage");
			logo.transform.parent = image.transform;
			logo.AddComponent<tk2dSprite>();
			foreach (var name in new[] { "LockedButton", "ArrowButton" })
			{
				var arrow = new GameObject(name);
				arrow.transform.parent = button.transform;
				arrow.layer = LayerMask.NameToLayer("Grid");
				arrow.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
				Add(arrow, "Button");
				var sender = arrow.AddComponent<ButtonSender>();
				sender.receiver = tab.gameObject;
				sender.method = name == "ArrowButton" ? "OnAreaArrowButton" : "OnLockedAreaArrowButton";
			}
			// The tab's copies show; the prefab does not.
			button.SetActive(false);
		}

		/// <summary>
		/// The grid camera's screen effect: its own camera, and two planes that draw with a mesh
		/// renderer in the scene (the title and the opening set their material); its other parts it
		/// makes itself.
		/// </summary>
		static void ScreenEffect(GameObject camera, Component gridCamera)
		{
			var type = FindType("President.Grid.ScreenEffectController", true);
			if (gridCamera == null || type == null) return;
			var effect = new GameObject("ScreenEffect");
			effect.transform.parent = camera.transform;
			effect.AddComponent<Camera>();
			var controller = effect.AddComponent(type);
			const BindingFlags FIELD = BindingFlags.Instance | BindingFlags.NonPublic;
			foreach (var plane in new[] { "m_renderingPlane", "m_monitorFramePlane" })
			{
				var go = new GameObject(plane.Substring(2));
				go.transform.parent = effect.transform;
				go.AddComponent<MeshFilter>();
				go.AddComponent<MeshRenderer>();
				type.GetField(plane, FIELD).SetValue(controller, go);
			}
			gridCamera.GetType().GetField("screenEffectController", FIELD).SetValue(gridCamera, controller);
		}

		static List<GameObject> Services()
		{
			var objects = new List<GameObject>();
			var uiCamera = Spawn("UICamera");
			var camera = uiCamera.AddComponent<Camera>();
			camera.depth = 10;
			camera.cullingMask = 1 << LayerMask.NameToLayer("GameUI");
			// The UI is drawn by this one orthographic camera, a screen pixel a unit; the UI camera
			// and the display manager name it.
			camera.orthographic = true;
			camera.orthographicSize = Engine.screenHeight / 2f;
			// Its near plane lies before it, so it sees (and its taps reach) a panel brought forward
			// of it, as WebViewState brings its web view to z -500.
			camera.nearClipPlane = -1000f;
			// tk2d lays the UI out for the screen's own resolution through this camera.
			var tk2d = uiCamera.AddComponent<tk2dCamera>();
			tk2d.nativeResolutionWidth = Engine.screenWidth;
			tk2d.nativeResolutionHeight = Engine.screenHeight;
			SetField(Add(uiCamera, "President.Views.UICamera"), "m_mainCamera", camera);
			objects.Add(uiCamera);
			foreach (var spec in s_services)
			{
				var go = Spawn(spec[0], spec.Skip(1).ToArray());
				if (spec[0] == "DisplayManager") SetField(go.GetComponent(FindType("DisplayManager", false)), "m_uiCamera", camera);
				if (spec[0] == "PanelManager") go.AddComponent<PanelCommands>();
				objects.Add(go);
			}
			return objects;
		}

		/// <summary>
		/// The name of Main's current state, or null before Main (or its state machine) exists.
		/// </summary>
		public static string CurrentMainState()
		{
			if (s_mainType == null)
			{
				s_mainType = FindType("President.App.Main", false);
				var extensions = FindType("President.StateExtensions", false);
				if (s_mainType == null || extensions == null) return null;
				s_getCurrentState = extensions.GetMethod("GetCurrentState").MakeGenericMethod(s_mainType);
			}
			var main = UnityEngine.Object.FindObjectOfType(s_mainType);
			if (main == null) return null;
			var state = s_getCurrentState.Invoke(null, new object[] { main });
			return state == null ? null : state.GetType().Name;
		}

		#region Objects

		/// <summary>
		/// A scene object, inactive until the scene is complete (so Awake runs after wiring).
		/// </summary>
		static GameObject Spawn(string name, params string[] components)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			foreach (var component in components)
			{
				Add(go, component);
			}
			return go;
		}

		static Component Add(GameObject go, string typeName)
		{
			var type = FindType(typeName, true);
			if (type == null) return null;
			return go.GetComponent(type) ?? go.AddComponent(type);
		}

		/// <summary>
		/// A button of a panel prefab that a tap reaches: a Button over a box collider on the GameUI layer.
		/// </summary>
		static GameObject UIButton(GameObject parent, string name)
		{
			var button = new GameObject(name);
			button.transform.parent = parent.transform;
			button.layer = LayerMask.NameToLayer("GameUI");
			button.AddComponent<BoxCollider>().size = new Vector3(200, 80, 1);
			Add(button, "Button");
			return button;
		}

		static void SetField(Component c, string field, object value)
		{
			if (c != null) c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, value);
		}

		static void AddWired(GameObject go, string typeName)
		{
			var c = Add(go, typeName);
			if (c != null) Wire(c, c, 0);
		}

		/// <summary>
		/// Wires every object of the scene, then activates them in order: Awake and OnEnable now,
		/// Start on the coming frame.
		/// </summary>
		static void Activate(List<GameObject> objects)
		{
			foreach (var go in objects)
			{
				foreach (var c in go.GetComponents<Component>())
				{
					Wire(c, c, 0);
				}
			}
			foreach (var go in objects)
			{
				go.SetActive(true);
			}
		}

		static Type FindType(string name, bool report)
		{
			var type = s_gameAssembly.GetType(name);
			if (type == null && report && s_reported.Add(name))
			{
				Console.Error.WriteLine("player: {0} is not in the build; the scene goes without it", name);
			}
			return type;
		}

		#endregion

		#region Wiring

		/// <summary>
		/// owner is the component the target belongs to; the blank objects become its children.
		/// </summary>
		static void Wire(object target, Component owner, int depth)
		{
			foreach (var field in SerializedFields(target.GetType()))
			{
				if (field.GetValue(target) != null) { Slots(field.GetValue(target) as Array, field.Name, owner, depth); continue; }
				var value = Fill(field.FieldType, field.Name, owner, depth);
				if (value != null) field.SetValue(target, value);
				if (value != null && StartsHidden(field)) ((GameObject)value).SetActive(false);
			}
		}

		static object Fill(Type type, string name, Component owner, int depth)
		{
			if (type == typeof(string)) return string.Empty;
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (typeof(UnityEngine.Object).IsAssignableFrom(type)) return Placeholder(type, name, owner, depth);
			if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && depth < WIRE_DEPTH && type.GetConstructor(Type.EmptyTypes) != null)
			{
				var value = Activator.CreateInstance(type);
				Wire(value, owner, depth + 1);
				return value;
			}
			return null;
		}

		static object Placeholder(Type type, string name, Component owner, int depth)
		{
			if (IsSingleton(type))
			{
				return UnityEngine.Object.FindObjectOfType(type);
			}
			if (owner == null || depth >= WIRE_DEPTH) return null;
			if (type == typeof(GameObject) || type == typeof(Transform) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
			{
				var child = new GameObject(name.TrimStart('_').Replace("m_", string.Empty));
				child.transform.parent = owner.transform;
				if (type == typeof(GameObject)) return child;
				if (type == typeof(Transform)) return child.transform;
				var c = child.AddComponent(type);
				// A field range's mesh draws through the MeshFilter and MeshRenderer beside it.
				if (type.Name == "FieldMeshCreater") { child.AddComponent<MeshFilter>(); child.AddComponent<MeshRenderer>(); }
				if (c != null) Wire(c, c, depth + 1);
				if (c != null) PrefabPart(c, name, depth);
				return c;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
			{
				return ScriptableObject.CreateInstance(type);
			}
			return null;
		}

		/// <summary>
		/// A type the game finds as the one instance in the scene.
		/// </summary>
		static bool IsSingleton(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				if (t.IsGenericType)
				{
					var name = t.GetGenericTypeDefinition().Name;
					if (name == "SingletonBehaviour`1" || name == "InjectableSingletonBehaviour`2") return true;
				}
			}
			const BindingFlags STATIC = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			return type.GetFields(STATIC).Any(f => f.Name == "Instance" && f.FieldType == type)
				|| type.GetProperties(STATIC).Any(p => p.Name == "Instance" && p.PropertyType == type);
		}

		/// <summary>
		/// The fields Unity serializes: public or [SerializeField], not static, readonly or
		/// [NonSerialized], declared below the engine's own classes.
		/// </summary>
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (var t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
					if (field.FieldType.IsInterface || typeof(Delegate).IsAssignableFrom(field.FieldType)) continue;
					yield return field;
				}
			}
		}

		#endregion
	}
}
