using System;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Player;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// Steps of the game's code that nothing reached before, played from the Player's start as
	/// StartTests plays it (the server stand-in in process on a free port, a new user).
	/// </summary>
	public class JoinTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		/// <summary>
		/// The new mayor is named and the first tutorial scene has ended: the city takes the HUD's
		/// taps and shows its queued events.
		/// </summary>
		internal static bool InCity()
		{
			return Scenes.CurrentMainState() == "InGameState" && Session.current.self.name == "Mayor"
				&& !Tutorial.TutorialController.Instance.processing && !Views.PanelManager.Instance.IsShowing;
		}

		[Fact]
		public void TheShopButtonOpensTheShopAfterTheMissionScreenClosed()
		{
			// The mission panel shrinks into the HUD's mission button as it closes, and scales the
			// button back up after; the shop button beside it then still opens the shop.
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_MISSION\nwait 300\nkey Escape\nwait 500\ntap BTN_BUILD\n",
				() => Scenes.CurrentMainState() == "ShopState"), "no ShopState: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void AJustBuiltDevelopLaboJoinsTheSessionsLaboList()
		{
			// Its balloon asks for the labo list as it is placed, before its Building_create has
			// reached the server, and asks again until the labo is in it.
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_PRODUCTION\nwait 100\ntap BUILDING_DEVELOP_LABO\nwait 100\ntap 320 400\nwait 10\ntap Attept\n",
				() => Session.current != null && Session.current.labos.Any()), "no labo in the list: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void ABuildingsBalloonSendsItsSectionsCommandToTheirScreens()
		{
			Assert.True(StartTests.Play(StartTests.NAME, InCity), "no InGameState: " + Scenes.CurrentMainState());
			// A tap on the head office selects it, which shows its info balloon.
			var office = Grid.GridFacade.Instance.buildings.Single(x => x.model.def.type.isHead);
			Grid.GridInput.Instance.SelectBuilding(office, true);
			UnityEngine.Engine.RunFrames(2);
			var balloon = (BuildingInfo)UnityEngine.Object.FindObjectsOfType(typeof(BuildingInfo)).Single(x => ((BuildingInfo)x).gameObject.activeInHierarchy && x.name.EndsWith("(Clone)"));

			// The exchange section's button (a social-exchange building shows it).
			balloon.GetComponent<Binders.BindingContext>().Invoke("Exchange");
			UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "ExchangeState", 100);
			Assert.Equal("ExchangeState", Scenes.CurrentMainState());
		}

		[Fact]
		public void ThePictureBookButtonOpensThePictureBook()
		{
			Assert.True(StartTests.Play(StartTests.NAME, InCity),
				"no InGameState: " + Scenes.CurrentMainState());
			// The HUD button's method, which sends OnOpenPictureBook to the game view model.
			GameUI.Instance.OpenPictureBook();
			UnityEngine.Engine.RunFrames(2);
			var panel = Views.PanelManager.Instance.GetPanel("PictureBookPanel");
			Assert.True(panel is PanelPictureBook && panel.gameObject.activeInHierarchy, "the picture book is not shown");
		}

		[Fact]
		public void ZoomingTheCityOutOffersTheOverlook()
		{
			// Two fingers closing on the city zoom it out past the controller's overlook start.
			StartTests.Play(StartTests.NAME + "wait 300\npinch 400 100\n", () => Views.PanelManager.Instance && Views.PanelManager.Instance.HasPanel("OverlookPanel"));
			var panel = Views.PanelManager.Instance.GetPanel("OverlookPanel") as PanelOverlook;
			Assert.True(panel != null, "no overlook panel");
			Assert.IsType<Grid.GridViewer>(Grid.GridFacade.Instance.GetCurrentState());
		}

		// A friend's event mission walks out of a building in a new player's city, as Base.FriendEvent sends it.
		static Grid.Mob MissionMob()
		{
			Assert.True(StartTests.Play(StartTests.NAME, InCity), "no InGameState: " + Scenes.CurrentMainState());
			var mission = new DummyMissionModel(Def<Models.Defs.MissionDef>.GetAll().First(), 0);
			mission.parent = new Missions();
			MobController.Instance.AddMob(new List<Models.Defs.MobDef> { Def<Models.Defs.MobDef>.Get(1) }, Session.current.user.buildings.First(), mission);
			Grid.Mob mob = null;
			UnityEngine.Engine.RunUntil(() => (mob = MobController.Instance.mobs.FirstOrDefault(x => x.mission != null && x.charactor != null)) != null, 300);
			Assert.NotNull(mob);
			return mob;
		}

		[Fact]
		public void AMissionMobsBalloonHoldsTheCityUntilTheMobLeaves()
		{
			var mob = MissionMob();

			// Its balloon is tapped.
			mob.mission.OnBalloon();
			UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "MobMessageState", 100);
			Assert.Equal("MobMessageState", Scenes.CurrentMainState());
			// The mob leaves as its closed balloon takes it away.
			MobController.Instance.RemoveMob(mob, true);
			UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 100);
			Assert.Equal("InGameState", Scenes.CurrentMainState());
		}

		[Fact]
		public void AMissionMobsBalloonTappedTwiceGivesBackThePlayersZoomOnClosing()
		{
			var mob = MissionMob();
			var zoom = Grid.GridCamera.Instance.zoomValue;

			// Its balloon is tapped again while the camera still zooms in to the mob.
			mob.mission.OnBalloon();
			UnityEngine.Engine.RunFrames(5);
			Assert.True(mob.mission.showBalloon);
			mob.mission.OnBalloon();
			UnityEngine.Engine.RunUntil(() => mob.mission.showDetail, 100);
			Assert.True(mob.mission.showDetail, "the balloon did not open");

			// Closing zooms the camera back to where the player had it.
			mob.mission.OnClose();
			UnityEngine.Engine.RunFrames(60);
			Assert.Equal(zoom, Grid.GridCamera.Instance.zoomValue, 3);
		}

		[Fact]
		public void ACompletedHuntShowsItsRewardsOverTheCity()
		{
			Assert.True(StartTests.Play(StartTests.NAME, InCity),
				"no InGameState: " + Scenes.CurrentMainState());
			// As a hunt's last capture completes it (HuntingModel.CaptureTarget).
			Session.current.user.CompleteHunt(new HuntingModel());
			UnityEngine.Engine.RunUntil(() => Views.PanelManager.Instance.HasPanel("HappeningCompletePanel"), 100);
			Assert.True(Views.PanelManager.Instance.GetPanel("HappeningCompletePanel") is HappeningCompletePanel, "no hunt reward panel " + App.Main.Instance.eventQueue.count + " " + Views.PanelManager.Instance.IsShowing + " " + Tutorial.TutorialController.Instance.processing);
			Assert.Equal("InGameState", Scenes.CurrentMainState());
		}

		/// <summary>
		/// The exceptions and errors the game logs while each step's taps are played, the first from
		/// the game's start (once Main, which takes the log callback at its start, is on the title),
		/// each until its end, at most 60 s of the wall clock (a battle's start takes its time).
		/// </summary>
		static List<string> Errors(params KeyValuePair<string, Func<bool>>[] steps)
		{
			var errors = new List<string>();
			Scenes.Register();
			UnityEngine.Application.LoadLevel(Scenes.MAIN);
			for (var i = 0; i < steps.Length; i++)
			{
				var step = steps[i];
				var fingers = new Fingers(new System.IO.StringReader((i == 0 ? "wait 150\ntap StartButton\n" : "") + step.Key));
				fingers.Start();
				var clock = System.Diagnostics.Stopwatch.StartNew();
				while (clock.Elapsed.TotalSeconds < 180 && !step.Value())
				{
					if (Scenes.CurrentMainState() == "TitleState") UnityEngine.Application.RegisterLogCallback((condition, stackTrace, type) =>
					{
						if (type == UnityEngine.LogType.Exception || type == UnityEngine.LogType.Error) errors.Add(condition + "\n" + stackTrace);
					});
					StartTests.Apply(fingers);
					UnityEngine.Engine.Step();
				}
				Assert.True(step.Value(), "not done: " + Scenes.CurrentMainState());
			}
			UnityEngine.Application.RegisterLogCallback(null);
			return errors;
		}

		static KeyValuePair<string, Func<bool>> Step(string taps, Func<bool> done)
		{
			return new KeyValuePair<string, Func<bool>>(taps, done);
		}

		[Fact]
		public void TheHudsStorageListsWaitForTheCityTheyList()
		{
			// GridFacade.Activate shows the HUD before the city's session is set up.
			var errors = Errors(Step(StartTests.NAME, InCity));
			Assert.DoesNotContain(errors, x => x.Contains("StorageButtons"));
		}

		[Fact]
		public void AHousePlacedInABattleRunsItsHandlers()
		{
			// A battle against the computer's mayor (BattleJobTests), and the shop's house placed
			// there as at home.
			Func<BuildingModel> house = () => Session.current.isMulti ? Grid.GridFacade.Instance.buildings.Select(x => x.model).OfType<BuildingModel>().FirstOrDefault(x => x.def.name == "BUILDING_HOUSE") : null;
			var errors = Errors(Step(StartTests.NAME + "tap OnBattle\nwait 300\ntap OnPlay\nwait 100\ntap OnStartNow\n", () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti),
				Step("wait 30\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_HOUSE\nwait 100\ntap BUILDING_HOUSE\nwait 100\ntap 320 400\nwait 10\ntap Attept\n", () => house() != null),
				// The placement goes on with a house waiting over it, which a tap would grab: Cancel ends it; then
				// its bar's complete button (clear of the HUD's buttons) completes it, its people counted.
				Step("", () => house().isCompletable), Step("wait 30\ntap Cancel\nwait 30\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\n", () => house().completed));
			Assert.DoesNotContain(errors, x => x.Contains("SmogController") || x.Contains("LotteryEventPanel"));
		}

		[Fact]
		public void TheBattlesHudShowsItsProgressAndItsOwnHelpPage()
		{
			// A battle against the computer's mayor (BattleJobTests); the HUD's progress button.
			Assert.True(StartTests.Play(StartTests.NAME + "tap OnBattle\nwait 300\ntap OnPlay\nwait 100\ntap OnStartNow\n", () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti), "no battle: " + Scenes.CurrentMainState());
			var hud = GameUI.Instance.GetComponent<Binders.BindingContext>();
			hud.Invoke("OnShowProgressForTeamPvP", null);
			Assert.True(UnityEngine.Engine.RunUntil(() => Views.PanelManager.Instance.HasPanel("PvPProgressTeamMultiPanel"), 300), "no progress: " + Scenes.CurrentMainState());
			Views.PanelManager.Instance.GetPanel("PvPProgressTeamMultiPanel").GetComponent<Binders.BindingContext>().Invoke("OnRequestClose", null);
			Assert.True(UnityEngine.Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 300), "the progress stays");

			// The help button opens the page the battle's login names (its "help", which the stand-in leaves out).
			typeof(Session).GetProperty("teamPvPHelpPath").SetValue(Session.current, "/help/team");
			hud.Invoke("OnSetUpHelpForTeamPvP", null);
			WebViewObject view = null;
			Assert.True(UnityEngine.Engine.RunUntil(() => (view = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject))) != null, 300), "no help: " + Scenes.CurrentMainState());
			Assert.EndsWith("/help/team", (string)typeof(WebViewObject).GetField("m_url", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view));
			Assert.True(CityJobTests.Go("tap OnRequestClose\n", () => Scenes.CurrentMainState() == "InGameState"), "the help stays");
		}

		[Fact]
		public void TheStorageComesBackWhenTheGoldShopOverItCloses()
		{
			// The storage's expansion with no gold: its shortage leads on to the gold packs, which
			// the shop shows with the storage hidden under it (HideOthers), as the recycle's panel
			// does; the back key closes the shop.
			var shop = false;
			Assert.True(StartTests.Play(StartTests.NAME + "tap BtnBuildingModity\nwait 30\ntap STORAGE\nwait 300\ntap OnExpand\nwait 100\n"
				+ "tap Ok\nwait 100\ntap GeneralConfirmPanel/Ok\nwait 100\ntap OnForward\nwait 300\nkey Escape\n",
				() => (shop |= Views.PanelManager.Instance != null && Views.PanelManager.Instance.HasPanel("BuildPanel")) && !Views.PanelManager.Instance.HasPanel("BuildPanel")),
				"no gold shop, or it stays: " + Scenes.CurrentMainState());
			UnityEngine.Engine.RunFrames(60);
			Assert.Equal("StorageState", Scenes.CurrentMainState());
			var storage = Views.PanelManager.Instance.GetPanel("StoragePanel");
			Assert.True(storage != null && storage.Status == Panel.PanelStatus.Showed, "no storage screen");
		}
	}
}
