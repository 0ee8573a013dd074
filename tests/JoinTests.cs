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
			Assert.True(StartTests.Play(StartTests.NAME, InCity), "no InGameState: " + Scenes.CurrentMainState());
			// A pinch outwards, past the controller's overlook start.
			var camera = Grid.GridCamera.Instance;
			camera.zoomValue += 100;
			UnityEngine.Engine.RunUntil(() => Views.PanelManager.Instance.HasPanel("OverlookPanel"), 100);
			var panel = Views.PanelManager.Instance.GetPanel("OverlookPanel") as PanelOverlook;
			Assert.True(panel != null, "no overlook panel");
			Assert.IsType<Grid.GridViewer>(Grid.GridFacade.Instance.GetCurrentState());
		}

		[Fact]
		public void AMissionMobsBalloonHoldsTheCityUntilTheMobLeaves()
		{
			Assert.True(StartTests.Play(StartTests.NAME, InCity), "no InGameState: " + Scenes.CurrentMainState());
			// A friend's event mission walks out of a building, as Base.FriendEvent sends it.
			var mission = new DummyMissionModel(Def<Models.Defs.MissionDef>.GetAll().First(), 0);
			mission.parent = new Missions();
			MobController.Instance.AddMob(new List<Models.Defs.MobDef> { Def<Models.Defs.MobDef>.Get(1) }, Session.current.user.buildings.First(), mission);
			Grid.Mob mob = null;
			UnityEngine.Engine.RunUntil(() => (mob = MobController.Instance.mobs.FirstOrDefault(x => x.mission != null && x.charactor != null)) != null, 300);
			Assert.NotNull(mob);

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
	}
}
