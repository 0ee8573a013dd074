/*
 * Each test drives the game with scripts of input lines, such as "wait N", "tap name", "tap x y",
 * "key", and "text". The scripts go through CityJobTests.Go or StartTests.Play together with a
 * predicate, and the test asserts the returned bool. A test chains several of these calls, and
 * each call starts from the screen the previous one left. xUnit builds the class once per test, so
 * every test gets its own StartTests, which Dispose releases afterwards.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using President.Models;
using President.Player;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// Jobs of README's Start lines that no other test plays, played by the same taps from the
	/// Player's start (StartTests' boot, server stand-in in this process).
	/// </summary>
	public class ReplayTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		[Fact]
		public void ABootWithoutTheServerAlertsAndItsOkTriesAgain()
		{
			// A free port where nothing listens.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			// The port is read only after Start, while the listener holds it, and is released by
			// Stop before the address is handed to the game.
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Environment.SetEnvironmentVariable(Networking.Credentials.SETTING_ENVIRONMENT_VARIABLE, "http://" + IPAddress.Loopback + ":" + port);
			Scenes.Register();
			Application.LoadLevel(Scenes.MAIN);

			// The first call only waits for the alert. The second call taps its OK and waits for
			// it to go. The third call needs the alert back, so the retry has failed as well.
			Assert.True(CityJobTests.Go("", () => ScreenTests.Showing("GeneralAlertPanel")), "no network alert: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go("wait 30\ntap okButton\n", () => !ScreenTests.Showing("GeneralAlertPanel")), "the alert stays");
			Assert.True(CityJobTests.Go("", () => ScreenTests.Showing("GeneralAlertPanel")), "no second try: " + Scenes.CurrentMainState());
			Assert.Equal("BootState", Scenes.CurrentMainState());
		}

		static BuildingModel CoinMaker()
		{
			var facade = Grid.GridFacade.Instance;
			// LastOrDefault picks the most recently listed building with def id 101. The lookup
			// gives null when there is no grid facade yet or no such building.
			var found = facade == null ? null : facade.buildings.LastOrDefault(x => x.model.def.id == 101);
			return found == null ? null : (BuildingModel)found.model;
		}

		[Fact]
		public void ACoinMakerLeftForHalfAMinuteHasItsCoinAtTheNextLogin()
		{
			Assert.True(StartTests.Play(StartTests.NAME, JoinTests.InCity), "not in the city: " + Scenes.CurrentMainState());
			// Builds from the commerce group at screen point 320,400. Go's predicate passes as
			// soon as the building exists.
			Assert.True(CityJobTests.Go("wait 100\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_COMMERCE\nwait 100\ntap BUILDING_SHOP\nwait 100\ntap 320 400\nwait 10\ntap Attept\n", () => CoinMaker() != null), "no coin maker");
			Assert.True(CityJobTests.Go("", () => CoinMaker().isCompletable), "the coin maker was not built in time");
			// The complete button is tapped twice, 150 apart, and the call passes once the model
			// reports completed.
			Assert.True(CityJobTests.Go("wait 30\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\nwait 150\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\n", () => CoinMaker().completed), "not completed");
			// Right after completion the coin maker has nothing to collect yet.
			Assert.False(CoinMaker().isCollectable);

			// The game left as soon as its completion has reached the server, and started again after its half a minute.
			var clock = Stopwatch.StartNew();
			// Go's result is ignored here; the predicate only lets the game run for at least three
			// seconds of wall time.
			CityJobTests.Go("", () => clock.Elapsed.TotalSeconds > 3);
			Singleton<AssetVersionManager>.Reset();
			Engine.Reset();
			Thread.Sleep(40000);
			// The city is shown once its opening effect hands over to the normal view.
			Assert.True(StartTests.Play("", () => JoinTests.InCity() && CoinMaker() != null && Grid.GridFacade.Instance.GetCurrentState() is Grid.GridViewer),
				"no second login: " + Scenes.CurrentMainState() + ", " + (Grid.GridFacade.Instance == null ? null : Grid.GridFacade.Instance.GetCurrentState()));
			// Short-circuits when the coin is ready at once; otherwise it runs the engine with a
			// limit of 60 until it is.
			Assert.True(CoinMaker().isCollectable || Engine.RunUntil(() => CoinMaker().isCollectable, 60), "nothing to collect at the next login");
			// Taken as a long before the tap, so the predicate can test for a rise.
			var coin = (long)Session.current.user.coin;
			Assert.True(CityJobTests.Go("wait 60\ntap CoinIcon\n", () => (long)Session.current.user.coin > coin), "no coin collected");
		}

		[Fact]
		public void TheTitlesServiceEndPageOpensAndTheBackKeyClosesIt()
		{
			Scenes.Register();
			Application.LoadLevel(Scenes.MAIN);
			Assert.True(CityJobTests.Go("wait 150\ntap OnServiceEnd\n", () => ScreenTests.Showing("WebViewDefaultPanel")), "no service-end page: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go("wait 100\nkey Escape\n", () => !ScreenTests.Showing("WebViewDefaultPanel")), "the page stays");
			Assert.Equal("TitleState", Scenes.CurrentMainState());
		}

		[Fact]
		public void ANewNameIsTakenOnlyWithTheTermsAgreed()
		{
			// The profile's name change: its OK is disabled until the terms are agreed to.
			const string RENAME = "wait 300\ntap BTN_CONFIG\nwait 100\ntap ProfileButton\nwait 100\ntap ChangeNameButton\nwait 100\ntap InputButton\ntext Penny\nwait 10\n";
			// With the terms not agreed, the OK is the disabled one, and tapping it must bring an
			// alert instead of a rename.
			Assert.True(StartTests.Play(StartTests.NAME + RENAME + "tap DisabledOkButton\n", () => ScreenTests.Showing("GeneralAlertPanel")), "no alert: " + Scenes.CurrentMainState());
			Func<string> kept = () =>
			{
				// Single throws unless the server holds exactly one user. The name is read while
				// users is locked.
				lock (m_start.m_server.users) return (string)Server.Trees.User(m_start.m_server.users.all.Single())["name"];
			};
			// The rename was refused, so the server still has the earlier name.
			Assert.Equal("Mayor", kept());

			// Agreed, the name goes to the server, and the agreement is kept for the next boot.
			Assert.True(CityJobTests.Go("wait 100\ntap okButton\nwait 100\ntap AgreeToggle\nwait 10\ntap OkButton\nwait 100\ntap okButton\n",
				() => kept() == "Penny" && App.Main.Instance.playerPrefsModel.agreement), "the name was not taken with the agreement: " + kept());
		}

		[Fact]
		public void AMissionsRewardIsOfferedOnlyOnceTheMissionIsCleared()
		{
			// The reward's button shows while the chosen mission can be finished (canReceiveReward).
			Func<Panel> panel = () => ScreenTests.Showing("MissionPanel") ? Views.PanelManager.Instance.GetPanel("MissionPanel") : null;
			Func<bool> chosen = () =>
			{
				// The as cast leaves missions null when the bound view model is of another type.
				var missions = panel() == null ? null : panel().GetComponent<Binders.BindingContext>().viewModel as ViewModels.MissionListViewModel;
				return missions != null && missions.selectedMission != null && missions.selectedMission.def.name == "MISSION_1";
			};
			// The true argument includes inactive children, so the button is found while hidden.
			// Single needs exactly one OnReceiveReward.
			Func<GameObject> reward = () => panel().GetComponentsInChildren<Binders.ClickCommander>(true).Single(x => x.name == "OnReceiveReward").gameObject;
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_MISSION\nwait 300\ntap MISSION_1/OnSelect\n", chosen), "no mission chosen: " + Scenes.CurrentMainState());
			// Before any house is built, the chosen mission's reward button is inactive.
			Assert.False(reward().activeInHierarchy);

			// Its house completed, the mission pays its coin.
			Func<BuildingModel> house = () => (BuildingModel)Grid.GridFacade.Instance.buildings.Select(x => x.model).LastOrDefault(x => x.def.id == 81);
			Assert.True(CityJobTests.Go("key Escape\nwait 400\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_HOUSE\nwait 100\ntap BUILDING_HOUSE\nwait 100\ntap 320 400\nwait 10\ntap Attept\n",
				() => house() != null && house().isCompletable), "no house built");
			// Completes the house, closes the panel that follows, and reopens the mission list for
			// a second look.
			Assert.True(CityJobTests.Go("wait 30\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\nwait 200\ntap OnRequestClose\nwait 600\ntap BTN_MISSION\nwait 300\ntap MISSION_1/OnSelect\n",
				() => chosen() && reward().activeInHierarchy), "no reward offered: " + Scenes.CurrentMainState());
			var coin = (long)Session.current.user.coin;
			// Needs exactly 100 more coins than before the tap.
			Assert.True(CityJobTests.Go("wait 100\ntap OnReceiveReward\n", () => (long)Session.current.user.coin == coin + 100), "no reward paid");
		}
	}
}
