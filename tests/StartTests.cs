using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using President.Models;
using President.Models.Defs;
using President.Networking;
using President.Player;
using President.Server;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The start of the game as the Player runs it: the game server stand-in in this process on a
	/// free port, the Player's scenes, and Main booted through the frame loop by a new user who taps
	/// Start on the title and watches the opening movie (a blank one, which ends at once).
	/// </summary>
	public class StartTests : IDisposable
	{
		internal readonly GameServer m_server;
		readonly string m_folder;

		public StartTests()
		{
			Engine.Reset();
			m_folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "president-start-" + Guid.NewGuid().ToString("N"))).FullName;
			Engine.persistentDataPath = Directory.CreateDirectory(Path.Combine(m_folder, "persistent")).FullName;
			Engine.temporaryCachePath = Directory.CreateDirectory(Path.Combine(m_folder, "cache")).FullName;

			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var url = "http://" + IPAddress.Loopback + ":" + port;
			Environment.SetEnvironmentVariable(Credentials.SETTING_ENVIRONMENT_VARIABLE, url);
			m_server = new GameServer(url);
			m_server.Start();
		}

		public void Dispose()
		{
			m_server.Stop();
			Environment.SetEnvironmentVariable(Credentials.SETTING_ENVIRONMENT_VARIABLE, null);
			// The game booted through turns the asset indexes' auto update on; the next test starts
			// without it, as a new process would.
			Singleton<AssetVersionManager>.Reset();
			// A battle leaves its clock pushed; the next test reads the server's clock, as a new
			// process would.
			while (!(President.TimeProvider.defaultProvider is President.TimeProvider)) President.TimeProvider.UnsetDefaultProvider();
			Engine.Reset();
			Engine.persistentDataPath = null;
			Engine.temporaryCachePath = null;
			Directory.Delete(m_folder, true);
		}

		[Fact]
		public void ABuildingTakenOutOfStorageGoesDownInTheCity()
		{
			Assert.True(Play(NAME, () => Scenes.CurrentMainState() == "InGameState" && Session.current.self.name == "Mayor"), "the first tutorial scene took no name");
			var facade = Grid.GridFacade.Instance;
			// The city is shown once its opening effect hands over to the normal view, and the
			// first tutorial scene has ended.
			Engine.RunUntil(() => facade.GetCurrentState() is Grid.GridViewer && !Tutorial.TutorialController.Instance.processing, 600);
			var road = Def<Models.Defs.BuildingParameterDef>.Get(11);
			facade.currentUser.storageBuildings.Add(road);

			// The mover looks for a free spot and then confirms it, as the construct button's OK does.
			facade.StartMoveFromStorage(road, () => { }, false, Vector2.zero);
			Engine.RunFrames(2);
			facade.gameObject.SendMessage("__OnAttept", null);
			Engine.RunFrames(2);

			Assert.IsType<Grid.GridViewer>(facade.GetCurrentState());
			Assert.Equal(0, facade.currentUser.storageBuildings.Count(road));
			Assert.Contains(facade.currentUser.buildings, x => x.buildingParam == road);
		}

		[Fact]
		public void NewUserBootsPastTitleAndLogsIn()
		{
			Scenes.Register();
			var fingers = new Fingers(new StringReader("wait 150\ntap StartButton\n"));
			fingers.Start();
			Application.LoadLevel(Scenes.MAIN);

			// The boot runs through to the game: no login bonus is due, so LoginBonusState goes
			// straight on to InGameState.
			const string FURTHEST = "InGameState";
			var states = new List<string>();
			var clock = Stopwatch.StartNew();
			for (int frame = 0; frame < 3000 && clock.Elapsed.TotalSeconds < 180 && !states.Contains(FURTHEST); frame++)
			{
				Apply(fingers);
				Engine.Step();
				var state = Scenes.CurrentMainState();
				if (state != null && (states.Count == 0 || states[states.Count - 1] != state))
				{
					states.Add(state);
				}
			}

			var seen = string.Join(" -> ", states);
			foreach (var expected in new[] { "BootState", "TitleState", "PseudoOpeningState", "StartingState", "LoginBonusState", FURTHEST })
			{
				Assert.True(states.Contains(expected), "the boot did not reach " + expected + ": " + seen);
			}
			Assert.Equal(new[] { "BootState", "TitleState", "PseudoOpeningState", "StartingState", "LoginBonusState", FURTHEST }, states.ToArray());
		}

		/// <summary>
		/// The new mayor's name, which the first tutorial scene asks before the HUD takes taps.
		/// </summary>
		internal const string NAME = "wait 200\ntap InputButton\ntext Mayor\ntap OkButton\nwait 300\n";

		[Fact]
		public void TheMoveButtonShowsTheStorageButtonWhichOpensTheStorageScreen()
		{
			// GameUI hides the storage button in the normal view and shows it while buildings move.
			Assert.True(Play(NAME + "tap BtnBuildingModity\nwait 30\ntap STORAGE\n", () => Scenes.CurrentMainState() == "StorageState"),
				"no StorageState: " + Scenes.CurrentMainState());
			Engine.RunFrames(2);
			var panel = Views.PanelManager.Instance.GetPanel("StoragePanel");
			Assert.True(panel != null && panel.gameObject.activeInHierarchy, "the storage panel is not shown");
			Assert.IsType<ViewModels.PanelStorage.PanelStorageViewModel>(panel.GetComponent<Binders.BindingContext>().viewModel);
		}

		[Fact]
		public void TheLevelUpButtonOfATappedBuildingLeadsToTheBuildingInfo()
		{
			// The first tutorial scene's reward is the coin a house costs.
			var house = Def<StoreBuildingDef>.Get(2);
			Assert.True(Play(NAME, () => Scenes.CurrentMainState() == "InGameState" && (bool)Session.current.user.IsPayable(house.GetPrice(Session.current.user))),
				"no coin for a house in InGameState: " + Scenes.CurrentMainState());
			// The house is built as ShopState builds a placed one, then tapped on the grid.
			var user = Session.current.user;
			var buyNow = !Grid.GridFacade.Instance.features[FeatureType.BUY_FREE];
			user.Execute(new StartBuildingAction(house.GetPrice(user), house, 14, 14, false, buyNow));
			Engine.RunFrames(2);
			Grid.GridInput.Instance.SelectBuilding(Grid.GridFacade.Instance.buildings.Single(x => !x.model.def.type.isHead && !x.model.def.isObject), true);

			// The building menu's level-up button and the level-up screen's info button send
			// their commands to the bound view models.
			GameUI.Instance.GetComponent<Binders.BindingContext>().Invoke("OnLevelUp", null);
			Engine.RunFrames(2);
			Assert.Equal("BuildingLevelUpState", Scenes.CurrentMainState());
			Views.PanelManager.Instance.GetPanel("BuildingLevelUpPanel").GetComponent<Binders.BindingContext>().Invoke("OnClickInfo", null);
			Engine.RunFrames(2);
			var panel = Views.PanelManager.Instance.GetPanel("InfoWindowPanel");
			Assert.True(panel != null && panel.gameObject.activeInHierarchy, "the building info is not shown");
			Assert.IsType<ViewModels.InfoWindowViewModel>(panel.GetComponent<Binders.BindingContext>().viewModel);
		}

		[Fact]
		public void AHouseChosenInTheShopIsPlacedAndConfirmedWithTaps()
		{
			// The shop's house category, whose house the first tutorial scene's reward
			// pays for; a tap on the ground moves the house off the middle of the screen, where the
			// head office may stand, and the placement's OK confirms it there.
			Func<bool> built = () => Grid.GridFacade.Instance != null && Grid.GridFacade.Instance.buildings.Any(x => x.model.def == Def<StoreBuildingDef>.Get(2).building);
			Assert.True(Play(NAME + "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_HOUSE\ntap BUILDING_HOUSE\nwait 100\ntap 320 400\ntap Attept\n", built), "no house: " + Scenes.CurrentMainState());
			// The scene's 100 coin less the house's price (a second house costs what the first did).
			Assert.Equal(100 - (long)Def<StoreBuildingDef>.Get(2).GetPrice(Session.current.user).coin, (long)Session.current.user.coin);
			Assert.IsType<Grid.GridViewer>(Grid.GridFacade.Instance.GetCurrentState());
		}

		[Fact]
		public void ALevelUpOpensTheLevelUpScreenAndItsCloseReturnsToTheGame()
		{
			Assert.True(Play("", () => Scenes.CurrentMainState() == "InGameState"), "no InGameState: " + Scenes.CurrentMainState());

			// As user.TryLevelUp (LevelUpActionExtensions) does it.
			var user = Session.current.user;
			var next = user.level.GetNextLevel();
			user.Execute(new LevelUpAction(next));

			PlayerLevelupPanel panel = null;
			Engine.RunUntil(() => (panel = (PlayerLevelupPanel)UnityEngine.Object.FindObjectOfType(typeof(PlayerLevelupPanel))) != null && panel.isAvailable, 600);
			Assert.Equal("LevelUpState", Scenes.CurrentMainState());
			Assert.Same(next, user.level);
			Assert.True(panel == Views.PanelManager.Instance.GetPanel("PlayerLevelupPanel"));
			Assert.Same(panel.viewModel, panel.GetComponent<Binders.BindingContext>().viewModel);
			Assert.Equal(next.value, panel.viewModel.levelValue);

			// Its close button asks the view model to close.
			panel.viewModel.OnRequestClose();
			Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 600);
			Assert.Equal("InGameState", Scenes.CurrentMainState());
			Assert.False(Views.PanelManager.Instance.HasPanel("PlayerLevelupPanel"));
		}

		/// <summary>
		/// Boots a new user to the game and plays the taps after it until done, a minute at most
		/// (frames run as fast as the machine goes, so no count of them bounds the server's answers).
		/// </summary>
		internal static bool Play(string taps, Func<bool> done)
		{
			Scenes.Register();
			var fingers = new Fingers(new StringReader("wait 150\ntap StartButton\n" + taps));
			fingers.Start();
			Application.LoadLevel(Scenes.MAIN);
			var clock = Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < 180 && !done())
			{
				Apply(fingers);
				Engine.Step();
			}
			return done();
		}

		/// <summary>
		/// The fingers' next step, once the client's master data is loaded. The server stand-in in
		/// this process reads the same tables (a separate process has its own), which the boot
		/// empties and loads again: a login tapped on the title meanwhile would be served from
		/// half-loaded ones (a new city fails half-made, and the client's retry makes a second user).
		/// </summary>
		internal static void Apply(Fingers fingers)
		{
			if (App.DefManager.isInitialized)
			{
				fingers.Apply();
			}
		}
	}
}
