using System;
using System.Collections.Generic;
using System.Linq;
using President.Binders;
using President.Models;
using President.ViewModels;
using President.Views;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The screens a job opens, opened as the states open them: through PanelManager.Show&lt;T&gt;
	/// with the prefab name ("Panels/&lt;name&gt;") and the view model. Prefabs the project does not
	/// ship are blank placeholders of the Unity stand-in, which get the panel component from the
	/// manager. The scene holds only what PanelManager needs: its own object, and the display
	/// manager whose UI camera the panels the Player gives take.
	/// </summary>
	public class PanelTests
	{
		const string SetUpPanelPrefab = "Panels/SetUpPanel";

		static PanelManager NewScene()
		{
			Engine.Reset();
			var display = new GameObject("DisplayManager").AddComponent<DisplayManager>();
			typeof(DisplayManager).GetField("m_uiCamera", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(display, display.gameObject.AddComponent<Camera>());
			var manager = new GameObject("PanelManager").AddComponent<PanelManager>();
			Engine.RunFrames(1);
			return manager;
		}

		static void AssertShown(PanelManager manager, string name, Panel panel)
		{
			Assert.True(panel != null, name + ": no panel");
			Assert.True(panel.gameObject.activeInHierarchy, name + ": not active");
			Assert.True(panel.isAvailable, name + ": closing");
			Assert.True(panel == manager.GetPanel(name), name + ": not listed as shown");
			Assert.True(panel.transform.IsChildOf(manager.transform), name + ": not under the panel manager");
			// States set the view model on it after Show when they pass none.
			Assert.True(panel.GetComponent<BindingContext>() != null, name + ": no binding context");
		}

		[Fact]
		public void TheSettingsPanelOpensThroughPanelManagerAndFollowsItsViewModel()
		{
			// The settings prefab as a placeholder with one bound flag: a child shown while the
			// stopper is on.
			Engine.RegisterPrefab(SetUpPanelPrefab, prefab => {
				prefab.AddComponent<BindingContext>();
				var stopper = new GameObject("Stopper");
				stopper.transform.parent = prefab.transform;
				stopper.AddComponent<ActiveBinder>();
				typeof(ActiveBinder).GetField("m_targetPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.SetValue(stopper.GetComponent<ActiveBinder>(), "isStopperEnabled");
			});
			try
			{
				var manager = NewScene();
				var settings = new SettingModel();
				var viewModel = new SetUpViewModel(new PlayerPrefsModel(), settings);

				var panel = manager.Show<PanelSetUp>(name: "SetUpPanel", viewModel: viewModel);
				Engine.RunFrames(2);

				AssertShown(manager, "SetUpPanel", panel);
				Assert.True(manager.IsShowing);
				Assert.Same(viewModel, panel.GetComponent<BindingContext>().viewModel);
				var stopper = panel.transform.Find("Stopper").gameObject;
				Assert.False(stopper.activeSelf);

				settings.enableStopper = true;
				viewModel.SetDirty();
				Engine.RunFrames(1);
				Assert.True(stopper.activeSelf);

				settings.enableStopper = false;
				viewModel.SetDirty();
				Engine.RunFrames(1);
				Assert.False(stopper.activeSelf);

				// A destroyed binder leaves the context: the flag no longer reaches it.
				var guard = new GameObject("Guard");
				guard.transform.parent = panel.transform;
				var collider = guard.AddComponent<BoxCollider>();
				guard.AddComponent<ColliderEnableBinder>().Set("isStopperEnabled");
				viewModel.SetDirty();
				Engine.RunFrames(1);
				Assert.False(collider.enabled);
				UnityEngine.Object.Destroy(guard);
				Engine.RunFrames(1);
				settings.enableStopper = true;
				viewModel.SetDirty();
				Engine.RunFrames(1);
				Assert.False(collider.enabled);
			}
			finally
			{
				Engine.RegisterPrefab(SetUpPanelPrefab, prefab => { });
				Engine.Reset();
			}
		}

		[Fact]
		public void EveryJobScreenOpensByThePrefabNameItsStateUses()
		{
			// The prefabs the Player gives for panels a blank placeholder cannot stand for.
			President.Player.Scenes.Register();
			var prefs = new PlayerPrefsModel();
			// name, how the state (or GameUI on its behalf) opens it
			var screens = new List<KeyValuePair<string, Func<PanelManager, Panel>>>
			{
				Entry("BuildPanel", m => {                                                                      // ShopState via GameUI.ShowBuild
					City();
					var panel = m.Show<PanelBuild>("BuildPanel");
					Engine.RunFrames(1);
					Assert.IsType<StoreViewModel>(panel.GetComponent<BindingContext>().viewModel);
					return panel;
				}),
				Entry("StoragePanel", m => m.Show<BasicPanel>("StoragePanel")),                               // storage via GameUI.ShowStorage
				Entry("InfoWindowPanel", m => m.Show<BasicPanel>("InfoWindowPanel")),                         // InfoWindowState
				Entry("PlayerLevelupPanel", m => m.Show<PlayerLevelupPanel>("PlayerLevelupPanel")),           // LevelUpState via GameUI.ShowPlayerLevelup
				Entry("BuildingLevelUpPanel", m => m.Show<PanelBuildingLevelUp>("BuildingLevelUpPanel")),     // BuildingLevelUpState
				Entry("MissionPanel", m => m.Show<PanelMission>("MissionPanel")),                             // MissionState
				Entry("PresentPanel", m => {                                                                    // PresentState via GameUI.ShowPresent
					var panel = m.Show<PanelPresent>("PresentPanel");
					panel.GetComponent<BindingContext>().SetViewModel(new PresentListViewModel());
					return panel;
				}),
				Entry("SetUpPanel", m => m.Show<PanelSetUp>("SetUpPanel", new SetUpViewModel(prefs))),        // SetUpState
				Entry("SoundSettingsPanel", m => m.Show<BasicPanel>("SoundSettingsPanel", new SoundSettingsViewModel(prefs))), // SoundSettingsState
				Entry("GeneralAlertPanel", m => { GameUIObject(); return m.Show<PanelGeneralAlert>("GeneralAlertPanel", layer: Panel.Layer.FRONTMOST); }), // Base.ShowAlert, BootState
			};

			// The shop opens and binds without a login, but the store list it builds in the
			// following frames is the logged-in user's (Session.current with its area and store
			// limits), which is more than these tests build; only its opening is checked.
			var listsForTheLoggedInCity = new HashSet<string> { "BuildPanel" };

			var failures = new List<string>();
			foreach (var screen in screens)
			{
				var manager = NewScene();
				var errors = new List<string>();
				Application.RegisterLogCallback((message, stackTrace, type) => {
					if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
					{
						errors.Add(message + "\n" + stackTrace);
					}
				});
				Panel panel = null;
				var error = Record.Exception(() => {
					panel = screen.Value(manager);
					Assert.True(errors.Count == 0, string.Join("\n", errors));
					Engine.RunFrames(2);
					AssertShown(manager, screen.Key, panel);
					if (!listsForTheLoggedInCity.Contains(screen.Key))
					{
						Assert.True(errors.Count == 0, string.Join("\n", errors));
					}
				});
				if (error != null)
				{
					failures.Add(screen.Key + ": " + error);
				}
			}
			Engine.Reset();
			Assert.True(failures.Count == 0, string.Join("\n\n", failures));
		}

		/// <summary>
		/// The shop reads the master data's store categories and the city's services when it opens:
		/// it needs the tables and those objects besides the panel manager.
		/// </summary>
		static void City()
		{
			Engine.assetFolders["Assets/President/ExternalResources"] = Engine.resourcesPath;
			President.App.DefManager.LoadFromExternalResources();
			new GameObject("FramerateController").AddComponent<President.FramerateController>();
			new GameObject("NativeReceiver").AddComponent<President.NativeReceiver>();
			new GameObject("GridFacade").AddComponent<President.Grid.GridFacade>();
		}

		/// <summary>
		/// An alert flags the game UI while it is up. The GameUI object stays inactive here: only
		/// its flag is looked at.
		/// </summary>
		static void GameUIObject()
		{
			var go = new GameObject("GameUI");
			go.SetActive(false);
			GameUI.Instance = go.AddComponent<GameUI>();
		}

		static KeyValuePair<string, Func<PanelManager, Panel>> Entry(string name, Func<PanelManager, Panel> open)
		{
			return new KeyValuePair<string, Func<PanelManager, Panel>>(name, open);
		}
	}
}
