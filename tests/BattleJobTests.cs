using System;
using System.IO;
using System.Linq;
using President.Binders;
using President.Models;
using President.Player;
using President.Views;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The PvP jobs, played from the Player's start as StartTests plays it: a tournament's match
	/// against the computer's mayor, its battle and result, the pseudo PvP and the bet PvP.
	/// </summary>
	public class BattleJobTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public BattleJobTests()
		{
			RealClock();
		}

		public void Dispose()
		{
			RealClock();
			m_start.Dispose();
		}

		/// <summary>
		/// A battle's start and the bet's replay run the game on a clock of their own until they
		/// are left; each test starts on the real one, as a new process would.
		/// </summary>
		internal static void RealClock()
		{
			while (TimeProvider.defaultProvider != TimeProvider.authorizedProvider) TimeProvider.UnsetDefaultProvider();
		}

		/// <summary>
		/// Plays taps (after the start) until done, at most 60 s (the battle's time is wall-clock
		/// time).
		/// </summary>
		static bool Play(string taps, Func<bool> done)
		{
			Scenes.Register();
			var fingers = new Fingers(new StringReader("wait 150\ntap StartButton\n" + taps));
			fingers.Start();
			Application.LoadLevel(Scenes.MAIN);
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < 180 && !done())
			{
				StartTests.Apply(fingers);
				Engine.Step();
			}
			return done();
		}

		const string MATCH = StartTests.NAME + "tap OnBattle\nwait 300\ntap OnPlay\nwait 100\ntap OnStartNow\n";
		const string PRACTICE = StartTests.NAME + "tap OnBattle\nwait 300\ntap Practice/OnPlay\nwait 300\ntap Mayor Oak/StartNpcQuest\n";

		[Fact]
		public void AMatchStartedNowIsMadeWithTheComputersMayorAndItsBattleStarts()
		{
			// The open cup's room starts now: the server fills it with the computer's mayor and
			// the battle's login puts both cities side by side, which its start shows before play.
			Assert.True(Play(MATCH, () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti), "no battle: " + Scenes.CurrentMainState());
			Assert.Equal(2, Session.current.allUsers.Count());
			Assert.Contains(Session.current.allUsers, x => x.name == "Mayor Oak");
		}

		[Fact]
		public void APracticeStageIsPlayedAgainstItsComputersMayor()
		{
			// The practice tournament lists its computer's mayors (multis/npc-list); the first
			// one's stage starts its battle against that mayor; the next one's, not yet unlocked, offers no start.
			Func<string, bool> start = name => UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Any(x => x.name == "StartNpcQuest" && x.transform.parent.name == name);
			Assert.True(Play(StartTests.NAME + "tap OnBattle\nwait 300\ntap Practice/OnPlay\n", () => start("Mayor Oak")), "no stages: " + Scenes.CurrentMainState());
			Engine.RunFrames(30);
			Assert.False(start("Mayor Elm"), "Mayor Elm's locked stage offers its start");
			Assert.True(CityJobTests.Go("tap Mayor Oak/StartNpcQuest\n", () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti), "no battle: " + Scenes.CurrentMainState());
			Assert.Equal(2, Session.current.allUsers.Count());
			Assert.Contains(Session.current.allUsers, x => x.name == "Mayor Oak");
		}

		[Fact]
		public void AnOpponentListThatFailsStillEndsItsFetch()
		{
			// The practice panel's opponent list, asked for a tournament the server does not hold
			// (as once the practice has ended), comes back with an error and no list; the fetch
			// still ends, which is what releases the panel's and the connecting locks.
			Assert.True(Play(StartTests.NAME, JoinTests.InCity), "no city: " + Scenes.CurrentMainState());
			var viewModel = new ViewModels.NpcPanelViewModel();
			var complete = false;
			viewModel.OnFetchComplete += () => complete = true;
			viewModel.FetchNpcs(0);
			Assert.True(Engine.RunUntil(() => complete, 300), "the fetch never ends");
		}

		[Fact]
		public void AHouseCompletedInABattleDrawsAnEventPanelAndTheComputersAttackersHitTheHeadOffice()
		{
			// A house completed in the battle starts one of the login's event panels (the
			// stand-in's settings); when the reels stop, the panel drawn takes effect and is spent.
			Func<BuildingModel> house = () => Session.current.isMulti ? Session.current.buildings.FirstOrDefault(x => x.def.name == "BUILDING_HOUSE") : null;
			Assert.True(Play(PRACTICE, () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti), "no battle: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go("wait 30\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_HOUSE\nwait 100\ntap BUILDING_HOUSE\nwait 100\ntap 320 400\nwait 10\ntap Attept\n",
				() => house() != null && house().isCompletable), "no house: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go("wait 30\ntap Cancel\nwait 30\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\n", () => Session.current.eventPanels.Count == 1), "no event panel");

			// The computer's head office sends its two attackers (GENERATE_ATTACKER, once its cool
			// time has run), which walk to the player's head office and hit it.
			var head = Session.current.buildings.Own(Session.current.self).Single(x => x.IsHead());
			Assert.True(CityJobTests.Go("", () => head.hp < head.buildingParam.hp), "no attack");
			Assert.Equal(2, Session.current.attackers.Count());

			// Broken down, the head office is no target: each attacker goes for a building with
			// hp left (the house) or, with none, finishes, rather than take a broken one again.
			Assert.True(CityJobTests.Go("", () => head.IsBrokenFromAttacker()), "no breakdown");
			Engine.RunFrames(30);
			Assert.All(Session.current.attackers, x => Assert.True(x.HasValidTarget(Session.current), x.GetTargetHash()));
		}

		[Fact]
		public void ASecondBattleInOneRunCompletesItsHouseToo()
		{
			// A battle's views go back to PrefabCache as it ends (here its two head offices and a
			// house); the next battle's house takes one of them and offers its complete button from
			// 10 s on, as the first battle's does.
			var cup = Server.Settings.List("tournaments")[0];
			var time = cup["time"];
			cup["time"] = 20;
			Func<BuildingModel> house = () => Session.current.isMulti ? Session.current.buildings.FirstOrDefault(x => x.def.name == "BUILDING_HOUSE") : null;
			var houseLines = "wait 30\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_HOUSE\nwait 100\ntap BUILDING_HOUSE\nwait 100\ntap 320 400\nwait 10\ntap Attept\n";
			try
			{
				Assert.True(Play(MATCH, () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti), "no battle: " + Scenes.CurrentMainState());
				Assert.True(CityJobTests.Go(houseLines, () => PanelManager.Instance.HasPanel("PvPResultNpcMultiPanel")) && house() != null, "no result: " + Scenes.CurrentMainState());
				Assert.True(CityJobTests.Go("wait 300\ntap OnOk\nwait 300\ntap OnFinishResult\n", () => Scenes.CurrentMainState() == "MatchingState" && !Session.current.isMulti), "not home: " + Scenes.CurrentMainState());
			}
			finally
			{
				cup["time"] = time;
			}
			Assert.True(CityJobTests.Go("wait 300\ntap OnPlay\nwait 100\ntap OnStartNow\n", () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti), "no battle: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go(houseLines, () => house() != null && house().isCompletable), "no house: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go("wait 30\ntap Cancel\nwait 30\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\n", () => house().completed), "not completed: " + CityJobTests.printed);
		}

		[Fact]
		public void ABattleLeftBeforeItsEndHoldsItsPlayerOnlyForItsTime()
		{
			// The run stops inside the cup's battle (the player closed the app); once the match's
			// time is over, the next login enters the cup again and its battle starts.
			var cup = Server.Settings.List("tournaments")[0];
			var time = cup["time"];
			cup["time"] = 5;
			try
			{
				Assert.True(Play(MATCH, () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti), "no battle: " + Scenes.CurrentMainState());
			}
			finally
			{
				cup["time"] = time;
			}
			System.Threading.Thread.Sleep(5000);
			RealClock();
			Assert.True(CityJobTests.LogInAgain(JoinTests.InCity), "next login: " + Scenes.CurrentMainState());
			Assert.True(CityJobTests.Go("tap OnBattle\nwait 300\ntap OnPlay\nwait 100\ntap OnStartNow\n", () => Scenes.CurrentMainState() == "InGameState" && Session.current.isMulti), "no battle: " + CityJobTests.printed);
		}

		[Fact]
		public void ABattleEndsAtItsTimeWithItsResultAndGoesHome()
		{
			var cup = Server.Settings.List("tournaments")[0];
			var time = cup["time"];
			cup["time"] = 10;
			try
			{
				Func<BindingContext> result = () => PanelManager.Instance != null && PanelManager.Instance.HasPanel("PvPResultNpcMultiPanel") ? PanelManager.Instance.GetPanel("PvPResultNpcMultiPanel").GetComponent<BindingContext>() : null;
				Assert.True(Play(MATCH, () => result() != null), "no result: " + Scenes.CurrentMainState());
				Assert.IsType<ViewModels.ResultTeamMultiViewModel>(result().viewModel);
				Assert.Equal("ResultNpcMultiState", Scenes.CurrentMainState());

				// The result's OK shows the battle's field, whose finish goes home.
				result().Invoke("OnOk", null);
				Assert.True(Engine.RunUntil(() => !PanelManager.Instance.HasPanel("PvPResultNpcMultiPanel"), 600), "the result stays");
				GameUI.Instance.GetComponent<BindingContext>().Invoke("OnFinishResult", null);
				Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "MatchingState" && !Session.current.isMulti, 1800), "not home: " + Scenes.CurrentMainState());

				// The casino's bet PvP (CasinoBetPvpPassiveSkill's state) replays the battle that
				// ended, with its result.
				Engine.RunFrames(300);
				SingletonBehaviour<App.Main>.Instance.GetCurrentState<App.Main>().Enter<App.MainStates.BetMultiSelectState>();
				Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "BetMultiState", 1200), "no bet: " + Scenes.CurrentMainState());
				Assert.True(Session.current.betInfo.result.GetLeftTeam().players.Exists(x => x.name == "Mayor"));
				// The bet window (GameViewModel.bet's part): a tenth of the player's own coin on the first team, then the result.
				var bet = GameUI.Instance.transform.Find("bet").GetComponent<BindingContext>();
				Assert.True(Engine.RunUntil(() => bet.viewModel != null && ((ViewModels.BetViewModel)bet.viewModel).isReadyForBet, 3000), "no bet window");
				Func<long> coin = () => Convert.ToInt64(Server.Trees.User(m_start.m_server.users.all.Single())["coin"]);
				var held = coin();
				bet.Invoke("OnSelectTeam1", null);
				bet.Invoke("OnBetUp", null);
				var stake = ((ViewModels.BetViewModel)bet.viewModel).coinsBetInt;
				bet.Invoke("OnBet", null);
				Assert.True(Engine.RunUntil(() => PanelManager.Instance.HasPanel("PvPResultTeamMultiPanel"), 1800), "no result: " + Scenes.CurrentMainState());
				Assert.True(stake > 0 && coin() == held - stake, stake + " of " + held + ": " + coin());
			}
			finally
			{
				cup["time"] = time;
			}
		}
	
		[Fact]
		public void ThePvPUnlockScenesPseudoBattleEndsInItsResultAndCompletesTheScene()
		{
			// The scene of the PvP unlock (level 5), as the tutorial plays it: its PSEUDO_LOGIN
			// builds the scripted battle against the pseudo rival, which its start shows.
			Func<int, bool> pending = id => Server.Trees.List(m_start.m_server.users.all.Single().city, "scenes").Any(x => Convert.ToInt32(x) == id);
			Assert.True(Play(StartTests.NAME, () => JoinTests.InCity() && !pending(Def<Models.Defs.SceneDef>.GetAll().Min(x => x.id))), "no game");
			var scene = Models.Defs.SceneDef.Get("TUTORIAL_PVP_UNLOCK_INSTRUCTION");
			Tutorial.TutorialController.Instance.ExecuteTutorial(scene.instructions);
			Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "PvPStartState", 1200), "no pseudo battle: " + Scenes.CurrentMainState());
			Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 1200), "no pseudo battle: " + Scenes.CurrentMainState());
			Assert.True(Session.current.isPseudo);
			Assert.Contains(Session.current.allUsers, x => x.name == "PSEUDO_RIVAL");

			// Its 180 s (the frames' time, here run ten times as fast) end in the pseudo result,
			// whose podium ranks the two and completes the scene; then the city again.
			Time.timeScale = 10;
			try
			{
				Assert.True(Engine.RunUntil(() => PanelManager.Instance.HasPanel("PvPResultPodiumPanel"), 1200), "no result: " + Scenes.CurrentMainState());
			}
			finally
			{
				Time.timeScale = 1;
			}
			Assert.Equal("PseudoResultState", Scenes.CurrentMainState());
			Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState" && !Session.current.isMulti, 1200), "not home: " + Scenes.CurrentMainState());
			Assert.True(Engine.RunUntil(() => !pending(scene.id), 300), "the scene is not complete");
		}
	
		[Fact]
		public void TheRivalsShopInThePlayersAreaIsBoughtOutInThePseudoBattle()
		{
			// The pseudo battle as the PvP unlock's scene starts it (see above); the rival's shops
			// in the player's inviolable area may be bought out.
			Func<int, bool> pending = id => Server.Trees.List(m_start.m_server.users.all.Single().city, "scenes").Any(x => Convert.ToInt32(x) == id);
			Assert.True(Play(StartTests.NAME, () => JoinTests.InCity() && !pending(Def<Models.Defs.SceneDef>.GetAll().Min(x => x.id))), "no game");
			Tutorial.TutorialController.Instance.ExecuteTutorial(Models.Defs.SceneDef.Get("TUTORIAL_PVP_UNLOCK_INSTRUCTION").instructions);
			Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "PvPStartState", 1200), "no pseudo battle: " + Scenes.CurrentMainState());
			Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState", 1200), "no pseudo battle: " + Scenes.CurrentMainState());
			var me = Session.current.self;
			var shop = Grid.GridFacade.Instance.buildings.Single(x => x.buildingModel.pos.x == 10 && x.buildingModel.pos.y == 10).buildingModel;

			// The view scrolled to the player's area, the shop's button row's buyout opens the
			// window; its No closes it, its Yes pays the price and starts the buyout from the
			// player's head office.
			Assert.True(CityJobTests.Go(BUYOUT, () => Session.current.buyouts.Any()), "no buyout: " + CityJobTests.printed);
			Assert.Equal(900, me.coin);
			Assert.Contains("tap OnNo at", CityJobTests.printed);

			// At its time (the shop's 30 s) the buyout completes: the shop is the player's.
			Assert.True(Engine.RunUntil(() => shop.user.IsSameUser(me.Reference), 1500), "the shop stays the rival's");
			Assert.Empty(Session.current.buyouts);
		}

		const string BUYOUT = "wait 300\ndrag 100 100 573 531\nwait 30\ndrag 100 100 573 531\nwait 30\ndrag 100 100 573 531\nwait 200\n"
			+ "tap 315 863\nwait 30\ntap buyout\nwait 60\ntap OnNo\nwait 60\ntap 320 568\nwait 30\ntap buyout\nwait 60\ntap OnYes\n";
	}
}
