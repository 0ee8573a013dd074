using System;
using System.IO;
using System.Linq;
using System.Reflection;
using President.Binders;
using President.Models;
using President.Models.Defs;
using President.Player;
using President.Server;
using President.Views;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The jobs that meet other players through the server, played from the Player's start as
	/// StartTests plays it; a second player is a second device (another persistent folder)
	/// against the same server.
	/// </summary>
	public class SocialJobTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();
		readonly string m_devices = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "president-social-" + Guid.NewGuid().ToString("N"))).FullName;

		public void Dispose()
		{
			m_start.Dispose();
			Directory.Delete(m_devices, true);
		}

		/// <summary>
		/// A device of its own, named name, not yet booted.
		/// </summary>
		void NewDevice(string name)
		{
			Singleton<AssetVersionManager>.Reset();
			Engine.Reset();
			Engine.persistentDataPath = Directory.CreateDirectory(Path.Combine(m_devices, name, "persistent")).FullName;
			Engine.temporaryCachePath = Directory.CreateDirectory(Path.Combine(m_devices, name, "cache")).FullName;
		}

		/// <summary>
		/// Boots a new user named name on a device of its own, to the game.
		/// </summary>
		internal int NewPlayer(string name)
		{
			NewDevice(name);
			var taps = StartTests.NAME.Replace("Mayor", name);
			Assert.True(StartTests.Play(taps, () => Scenes.CurrentMainState() == "InGameState" && Session.current.self.name == name), name + " took no name");
			return Session.current.self.id;
		}

		/// <summary>
		/// A new player named name whose first tutorial scene the server has taken, with what
		/// change makes of their record, back in the game at their next login.
		/// </summary>
		internal UserRecord Relogin(string name, Action<UserRecord> change)
		{
			var record = m_start.m_server.users.ById(NewPlayer(name));
			Assert.True(Engine.RunUntil(() => Trees.List(record.city, "scenes").Count == Def<SceneDef>.GetAll().Count() - 1, 600), "the first scene is not played");
			lock (m_start.m_server.users)
			{
				change(record);
			}
			Singleton<AssetVersionManager>.Reset();
			Engine.Reset();
			Assert.True(StartTests.Play("", () => Scenes.CurrentMainState() == "InGameState"), "no second login: " + Scenes.CurrentMainState());
			return record;
		}

		/// <summary>
		/// Plays taps on the running game until done.
		/// </summary>
		internal static bool Taps(string taps, Func<bool> done)
		{
			var fingers = new Fingers(new StringReader(taps));
			fingers.Start();
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int frame = 0; (frame < 3000 || clock.Elapsed.TotalSeconds < 20) && clock.Elapsed.TotalSeconds < 180 && !done(); frame++)
			{
				StartTests.Apply(fingers);
				Engine.Step();
			}
			return done();
		}

		internal static BindingContext Context(string panel)
		{
			return PanelManager.Instance != null && PanelManager.Instance.HasPanel(panel) ? PanelManager.Instance.GetPanel(panel).GetComponent<BindingContext>() : null;
		}

		[Fact]
		public void APlayerOfThePeopleRankingIsVisitedFollowedAndListed()
		{
			var alice = NewPlayer("Alice");
			var bob = NewPlayer("Bob");

			// The people ranking lists both; the first row (Alice, the older city of as many
			// people) opens her pop-up, whose travel visits her city.
			Func<BindingContext> info = () =>
			{
				var panel = PanelManager.Instance != null && PanelManager.Instance.HasPanel("PeopleRankingPanel") ? PanelManager.Instance.GetPanel("PeopleRankingPanel") : null;
				var pop = panel == null ? null : (GameObject)typeof(PeopleRankingPanel).GetField("m_info", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
				return pop == null ? null : pop.GetComponent<BindingContext>();
			};
			Assert.True(Taps("tap OnPeopleRanking\nwait 300\ntap OnPlayerInfo\n", () => info() != null && info().viewModel is ViewModels.StarCoinRankingVisitorViewModel),
				"no player's pop-up: " + Scenes.CurrentMainState() + (info() == null ? " no info" : " " + info().viewModel));
			Assert.Equal("Alice", ((ViewModels.StarCoinRankingVisitorViewModel)info().viewModel).name);
			info().Invoke("OnTravel", null);
			Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState" && Session.current.self.id == alice, 1200),
				"no visit: " + Scenes.CurrentMainState() + " " + Session.current.user.id + "/" + Session.current.self.id + "/" + alice);

			// The HUD's follow, while there.
			GameUI.Instance.GetComponent<BindingContext>().Invoke("OnFollow", null);
			Assert.True(Engine.RunUntil(() => GameUI.Instance.viewModel.isFollowedVisiable == true && Scenes.CurrentMainState() == "InGameState", 600), "no follow: " + Scenes.CurrentMainState());

			// Home again, the friend list (after the passport) holds her among the follows.
			GameUI.Instance.GetComponent<BindingContext>().Invoke("OnHome", null);
			Assert.True(Engine.RunUntil(() => Scenes.CurrentMainState() == "InGameState" && Session.current.self.id == bob, 1200), "not home: " + Scenes.CurrentMainState());
			Func<ViewModels.FriendListViewModel> friends = () => Context("FriendPanel2") == null ? null : Context("FriendPanel2").viewModel as ViewModels.FriendListViewModel;
			Assert.True(Taps("wait 100\ntap OnFriend\ntap RequestClose\ntap OnNext\ntap VisitorConfirmPanel/OnNext\n", () => friends() != null && friends().follows.Any(x => x.userId == alice)),
				"Alice is not followed: " + Scenes.CurrentMainState());

			// The star-coin ranking lists him and those he follows.
			Func<ViewModels.StarCoinRankingViewModel> starCoin = () => Context("StarCoinRankingPanel") == null ? null : Context("StarCoinRankingPanel").viewModel as ViewModels.StarCoinRankingViewModel;
			Assert.True(Taps("key Escape\nwait 100\ntap OnRanking\n", () => starCoin() != null && starCoin().items.Count == 2), "no star-coin ranking of both: " + Scenes.CurrentMainState());

			// Her row in the friend list visits her.
			Assert.True(Taps("key Escape\nwait 100\ntap OnFriend\nwait 100\ntap Alice/OnVisit\n", () => Scenes.CurrentMainState() == "InGameState" && Session.current.self.id == alice),
				"no visit from the list: " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// The game's own friend visit suite (`Player tests`) on a second device finds the first
		/// player among the recommended users and logs in to her city.
		/// </summary>
		[Fact]
		public void TheFriendVisitSuiteVisitsARecommendedPlayer()
		{
			NewPlayer("Alice");
			NewDevice("Runner");
			Singleton<HttpManager>.Reset();
			var log = new StringWriter();
			var writer = TextWriter.Synchronized(log);
			var stderr = Console.Error;
			Console.SetError(writer);
			try
			{
				Scenes.Register();
				Application.LoadLevel(Scenes.TESTS);
				Engine.RunUntil(() => { lock (writer) return log.ToString().Contains("フレンドの街に訪問する事ができる:"); }, 3000);
			}
			finally
			{
				Console.SetError(stderr);
			}
			Assert.Contains("フレンドの街に訪問する事ができる: ok", log.ToString());
		}

		/// <summary>
		/// A player registers an e-mail account in the settings' account menu; on another device
		/// the title's advanced login refuses a wrong password, and the right one boots into her city.
		/// </summary>
		[Fact]
		public void AnEmailAccountRegisteredInTheSettingsLogsInOnAnotherDevice()
		{
			var alice = NewPlayer("Alice");
			Func<bool> registered = () => Context("AccountMenuPanel") != null && ((ViewModels.AccountMenuViewModel)Context("AccountMenuPanel").viewModel).isRegistered;
			Assert.True(Taps("tap BTN_CONFIG\nwait 100\ntap OnAccount\nwait 100\ntap OnRegister\nwait 100\ntap OnInputEmail\ntext alice@example.org\ntap OnInputPassword\ntext secret1\n"
				+ "tap OnInputPasswordConfirm\ntext secret1\ntap OnInputSecretAnswer\ntext Oak\ntap OnOk\nwait 100\ntap okButton\n", registered), "not registered: " + Scenes.CurrentMainState());

			NewDevice("Phone");
			Scenes.Register();
			Application.LoadLevel(Scenes.MAIN);
			Assert.True(Taps("wait 150\ntap OnAdvanced\nwait 100\ntap OnPresident\nwait 100\ntap OnInputEmail\ntext alice@example.org\ntap OnInputPassword\ntext wrong12\ntap OnOk\n",
				() => PanelManager.Instance != null && PanelManager.Instance.HasPanel("GeneralAlertPanel")), "no refusal: " + Scenes.CurrentMainState());
			Assert.Equal("TitleState", Scenes.CurrentMainState());
			Assert.True(Taps("wait 100\ntap okButton\nwait 50\ntap OnInputPassword\ntext secret1\ntap OnOk\nwait 100\ntap okButton\n",
				() => Scenes.CurrentMainState() == "InGameState" && Session.current.self.id == alice), "not in her city: " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// The settings' parental lock: an empty password is refused before it is sent, a set one
		/// locks, and only that password (not another) lifts the lock again.
		/// </summary>
		[Fact]
		public void TheParentalLockIsSetAndLiftedOnlyByItsPassword()
		{
			Func<bool> alert = () => PanelManager.Instance != null && PanelManager.Instance.HasPanel("GeneralAlertPanel");
			Func<bool> locked = () => ((ViewModels.SetUpViewModel)Context("SetUpPanel").viewModel).isSecurityEnabled;
			Assert.True(StartTests.Play(StartTests.NAME + "tap BTN_CONFIG\nwait 100\ntap SetUpPanel/security\nwait 100\ntap OnOk\n", alert), "no empty password's alert: " + Scenes.CurrentMainState());
			Assert.False(locked());
			Assert.True(Taps("tap okButton\nwait 50\ntap OnInputPassword\ntext 1234\ntap OnInputConfirmPassword\ntext 1234\ntap OnOk\nwait 100\ntap okButton\n", () => locked() && !alert()), "not locked");
			Assert.True(Taps("wait 100\ntap SetUpPanel/security\nwait 100\ntap OnInputPassword\ntext 0000\ntap OnOk\n", alert), "no wrong password's alert");
			Assert.True(locked());
			Assert.True(Taps("wait 100\ntap okButton\nwait 50\ntap OnInputPassword\ntext 1234\ntap OnOk\nwait 100\ntap okButton\n", () => !locked() && !alert()), "still locked");
		}

		/// <summary>
		/// A player's third login brings a gold mine, whose balloon asks her followers for help; a
		/// follower visiting her lands his figure on it, where the balloon is not his to tap and the
		/// mine's tap sets his idle figure digging, and digs it out (Surprise_tap, Surprise_complete);
		/// her next login shows its treasure box, whose tap opens it (Surprise_open) and pays her the
		/// mine's coin.
		/// </summary>
		[Fact]
		public void AFollowerVisitingDigsTheGoldMineHisFriendAskedHelpWith()
		{
			var alice = Relogin("Alice", record => record.loginCount = 2).id;
			// The stand-in's mine lasts a minute of the wall clock from her login, and its box a
			// minute from its digging out: a slow machine may spend that on his boot and visit alone,
			// so this one lasts ten minutes.
			lock (m_start.m_server.users)
			{
				var extras = typeof(GameServer).GetField("m_extras", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_start.m_server);
				var kept = ((System.Collections.IDictionary)extras.GetType().GetField("m_goldMines", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(extras))[alice];
				((System.Collections.Generic.Dictionary<string, object>)kept.GetType().GetField("tree").GetValue(kept))["duration"] = 600;
				var end = kept.GetType().GetField("end");
				end.SetValue(kept, ((DateTime)end.GetValue(kept)).AddSeconds(540));
			}
			Assert.True(Engine.RunUntil(() => Session.current.surpriseObject != null, 300), "no gold mine");
			var balloon = (ViewModels.SurpriseViewModel)Session.current.surpriseObject.GetComponent<BindingContext>().viewModel;
			Assert.True(Taps("wait 300\ntap OnBalloon\n", () => !balloon.isShowBalloon), "no call for help");
			Engine.RunFrames(150);

			var bob = NewPlayer("Bob");
			lock (m_start.m_server.users)
			{
				m_start.m_server.users.ById(bob).follows.Add(alice);
			}
			Assert.True(Taps("tap OnPeopleRanking\nwait 300\ntap OnPlayerInfo\nwait 100\ntap OnTravel\n", () => Session.current.self.id == alice && Session.current.surpriseObject != null),
				"no gold mine on the visit: " + Scenes.CurrentMainState());
			Assert.False(Session.current.surpriseObject.GetComponentsInChildren<Commander>(true).Single(x => x.name == "OnBalloon").gameObject.activeSelf);
			Assert.True(Engine.RunUntil(() => Session.current.myVisitor != null && Session.current.myVisitor.currentState is Grid.VisitorHit, 1000), "his figure does not land on the mine");
			var figure = Session.current.myVisitor;
			figure.stateManager.Enter<Grid.VisitorIdle>();
			Assert.True(Taps("tap b_TEMPORARY_378\n", () => figure.currentState is Grid.VisitorHit), "the mine's tap sets no idle figure digging");
			Assert.True(Engine.RunUntil(() => Session.current.surprise != null && Session.current.surprise.isCompleted, 4500), "not dug out: " + Scenes.CurrentMainState());
			Engine.RunFrames(150);

			NewDevice("Alice");
			Func<ViewModels.SurpriseViewModel> box = () => Session.current.surpriseObject == null ? null : (ViewModels.SurpriseViewModel)Session.current.surpriseObject.GetComponent<BindingContext>().viewModel;
			Assert.True(StartTests.Play("", () => Scenes.CurrentMainState() == "InGameState" && Session.current.self.id == alice && box() != null && box().isShowTapTreasure), "no treasure box at her login: " + Scenes.CurrentMainState());
			var coin = Session.current.user.coin + Session.current.surprise.rewards.Single().GetAmount(Session.current.user);
			Assert.True(Taps("wait 300\ntap OnTapTreasure\n", () => Session.current.surprise == null), "not opened");
			Assert.Equal(coin, Session.current.user.coin);
		}

		/// <summary>
		/// The shop's roulette, open once its tutorial scene is played (faked on the server, with
		/// the piece of wood it costs): its draw takes the wood and puts the building won into
		/// storage.
		/// </summary>
		[Fact]
		public void TheRouletteDrawsABuildingForItsWood()
		{
			Relogin("Alice", record =>
			{
				Trees.List(record.city, "scenes").RemoveAll(x => Convert.ToInt32(x) == Def<SceneDef>.GetAll().Single(d => d.name == "TUTORIAL_ROULETTE_INSTRUCTION").id);
				Trees.List(Trees.User(record), "items").Add(new System.Collections.Generic.Dictionary<string, object> { { "itemId", 1 }, { "count", 1 } });
			});
			Assert.True(Taps("wait 300\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_GACHA\nwait 100\ntap OnGacha\nwait 100\ntap Ok\n", () => Session.current.user.storageBuildings.Count() > 0),
				"nothing drawn: " + Scenes.CurrentMainState());
			Assert.Equal(0, Session.current.user.items.GetCount(Def<ItemDef>.Get(1)));
		}

		/// <summary>
		/// Alice's request for wood (kept on the server as her exchange asks it) is given to by
		/// Bob from its row in his exchange: the wood leaves his items (ExchangeState's donation)
		/// and comes to her present box.
		/// </summary>
		[Fact]
		public void AWoodAskedForIsDonatedFromTheExchangesRow()
		{
			var alice = m_start.m_server.users.ById(NewPlayer("Alice"));
			lock (m_start.m_server.users)
			{
				alice.exchangeRequest = new ExchangeRequest { id = 1, itemId = 1, createdAt = DateTime.UtcNow };
			}
			Relogin("Bob", record => Trees.List(Trees.User(record), "items").Add(new System.Collections.Generic.Dictionary<string, object> { { "itemId", 1 }, { "count", 1 } }));
			GameUI.Instance.ShowExchange();
			Assert.True(Taps("wait 100\ntap Alice/m_OnDonate\n", () => Session.current.user.items.GetCount(Def<ItemDef>.Get(1)) == 0), "no wood given: " + Scenes.CurrentMainState());
			Assert.True(Engine.RunUntil(() => alice.presents.Count == 1, 300), "no present for Alice");
		}

		/// <summary>
		/// A player ranked in a star-coin week that has ended (the stand-in's week set back) gets
		/// its reward at the next login, once the ranking is open (the travel tutorial scene
		/// played): the reward's panel, and its coin in the present box.
		/// </summary>
		[Fact]
		public void AnEndedWeeksStarCoinRankingIsRewardedAtLogin()
		{
			var record = Relogin("Alice", user =>
			{
				Trees.List(user.city, "scenes").RemoveAll(x => Convert.ToInt32(x) == Def<SceneDef>.GetAll().Single(d => d.name == "TUTORIAL_TRAVEL_INSTRUCTION").id);
				var rankings = typeof(GameServer).GetField("m_rankings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_start.m_server);
				var week = rankings.GetType().GetField("m_week", BindingFlags.Instance | BindingFlags.NonPublic);
				week.SetValue(rankings, ((DateTime)week.GetValue(rankings)).AddDays(-7));
			});
			Assert.True(Engine.RunUntil(() => Context("StarCoinRankingRewardPanel") != null, 600), "no reward: " + Scenes.CurrentMainState());
			Assert.Equal("StarCoinRankingRewardState", Scenes.CurrentMainState());
			Assert.Single(record.presents);
		}

		[Fact]
		public void ATournamentsPlayEntersItsMatching()
		{
			// The battle list's first tournament (the open cup) is entered: the server answers
			// its match, which the matching keeps while it waits for the other players.
			Func<App.MainStates.MatchingState> matching = () => SingletonBehaviour<App.Main>.Instance == null ? null : SingletonBehaviour<App.Main>.Instance.GetCurrentState() as App.MainStates.MatchingState;
			Assert.True(StartTests.Play(StartTests.NAME + "tap OnBattle\nwait 300\ntap OnPlay\n", () => matching() != null && matching().match != null),
				"no match: " + Scenes.CurrentMainState());
			Assert.Equal(matching().tournament.id, matching().match.tournament.id);
			Assert.Contains(matching().match.users, x => x.id == Session.current.self.id);
		}

		[Fact]
		public void TheBattleListsDeckEditSavesTheTwoBuildingsChosen()
		{
			// The deck edit shows once the PvP unlock's scene is played (here, taken off the
			// player's scenes). A road and a rail, then the battle list's deck edit (DeckState, its
			// cost limit from the server): both put into the first deck, its OK (the shortage
			// alert: under 30 buildings) saves it and goes back to the list.
			var unlock = SceneDef.Get("TUTORIAL_PVP_UNLOCK_INSTRUCTION").id;
			Relogin("Mayor", r => Trees.List(r.city, "scenes").RemoveAll(x => Convert.ToInt32(x) == unlock));
			const string ROADS = "wait 100\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_ROAD\nwait 100\ntap BUILDING_ROAD\nwait 100\ntap Attept\nwait 30\ntap Cancel\nwait 100\n";
			const string DECK = "tap OnBattle\nwait 300\ntap OnDeckEdit\nwait 300\ntap BUILDING_ROAD/OnSetDeck\nwait 30\ntap BUILDING_RAIL/OnSetDeck\nwait 30\n"
				+ "tap OnAccept\nwait 100\ntap okButton\nwait 100\n";
			Assert.True(Taps(ROADS + ROADS.Replace("BUILDING_ROAD", "BUILDING_RAIL") + DECK,
				() => Scenes.CurrentMainState() == "MatchingState" && Session.current.user.decks[0].fields.Count == 2), "no deck: " + Scenes.CurrentMainState());
			Assert.Equal(Session.current.user.buildings.userBuildings[Session.current.user].Where(x => x.def.canMulti).Select(x => x.hash).OrderBy(x => x), Session.current.user.decks[0].fields.OrderBy(x => x));
		}

		[Fact]
		public void TwoPlayersOfTheOpenCupMeetAndTheirBattleEndsOnThePodium()
		{
			// Alice enters the open cup and waits in its room (the computer's mayor would fill it
			// after the standby, here a minute); Bob's entry fills it, and their battle (here 10 s)
			// ends in the 1on1's result, whose podium ranks both.
			var cup = Settings.List("tournaments")[0];
			var time = cup["time"];
			var standby = cup["standbyTime"];
			cup["time"] = 10;
			cup["standbyTime"] = 60;
			BattleJobTests.RealClock();
			try
			{
				NewPlayer("Alice");
				Func<bool> waiting = () => Context("BattlePanel") != null && ((PanelBattle)PanelManager.Instance.GetPanel("BattlePanel")).roomPanelFor1on1.GetComponent<BindingContext>().viewModel is ViewModels.BattleRoomViewModel;
				Assert.True(Taps("tap OnBattle\nwait 300\ntap OnPlay\n", waiting), "Alice waits in no room: " + Scenes.CurrentMainState());
				NewPlayer("Bob");
				Assert.True(Taps("tap OnBattle\nwait 300\ntap OnPlay\n", () => Context("PvPResultPodiumPanel") != null), "no result: " + Scenes.CurrentMainState());
				Assert.Equal("ResultState", Scenes.CurrentMainState());
				Assert.Equal(new[] { "Alice", "Bob" }, ((ViewModels.ResultPodiumViewModel)Context("PvPResultPodiumPanel").viewModel).entries.Select(x => x.modelRanked.name).OrderBy(x => x));
			}
			finally
			{
				cup["time"] = time;
				cup["standbyTime"] = standby;
				BattleJobTests.RealClock();
			}
		}

		/// <summary>
		/// Under the parental lock a purchase asks for its password: a wrong one is refused by an
		/// alert, the right one passes on.
		/// </summary>
		[Fact]
		public void AWrongParentalPasswordIsRefusedByAnAlert()
		{
			Assert.True(StartTests.Play(StartTests.NAME, () => Scenes.CurrentMainState() == "InGameState" && !Tutorial.TutorialController.Instance.processing), "no game");
			lock (m_start.m_server.users)
			{
				m_start.m_server.users.all.Single().parentalPassword = "1234";
			}
			var passed = false;
			GameUI.Instance.ShowCheckParentPassword(ok => passed = ok);
			Assert.True(Taps("wait 100\ntap ParentSecurityCheckPanel/OnInputPassword\ntext 0000\ntap ParentSecurityCheckPanel/OnOk\n",
				() => PanelManager.Instance.HasPanel("GeneralAlertPanel")), "no wrong password's alert");
			Assert.True(Taps("tap okButton\nwait 50\ntap ParentSecurityCheckPanel/OnInputPassword\ntext 1234\ntap ParentSecurityCheckPanel/OnOk\n", () => passed), "the right password does not pass");
		}

		[Fact]
		public void AGoldPurchaseRunsTheGatesAndIsRefused()
		{
			Assert.True(StartTests.Play(StartTests.NAME, () => Scenes.CurrentMainState() == "InGameState" && !Tutorial.TutorialController.Instance.processing), "no game");
			// A gold shortage (a gold roulette's) leads on to the gold packs.
			GameUI.Instance.ShowInsufficient(PayableResult.InsufficientGold);
			Engine.RunUntil(() => Context("InsufficientPanel") != null, 60);
			Context("InsufficientPanel").Invoke("OnForward", null);
			Func<BindingContext> pack = () =>
			{
				var shop = PanelManager.Instance.HasPanel("BuildPanel") ? (PanelBuild)PanelManager.Instance.GetPanel("BuildPanel") : null;
				var tab = shop == null ? null : shop.ExchangeList.GetObjects().Select(x => x.GetComponentInChildren<ExchangeTab>()).FirstOrDefault(x => x != null);
				return tab == null ? null : tab.GetComponent<BindingContext>();
			};
			Assert.True(Engine.RunUntil(() => pack() != null, 600), "no gold pack");

			// With no birthday the purchase asks for it first; closing that question ends it.
			pack().Invoke("Purchase", null);
			Assert.True(Engine.RunUntil(() => Context("BirthDescriptionPanel") != null, 300), "no birthday asked");
			Context("BirthDescriptionPanel").Invoke("OnClose", null);
			Engine.RunFrames(30);

			// Asked again, an adult's birthday is picked on the spinners (April 1985) and confirmed:
			// the server refuses the pack, and the alert's OK closes the shop.
			Assert.True(Taps("tap PurchaseButton\nwait 100\ntap BirthDescriptionPanel/OnNext\nwait 100\ntap 1985\nwait 150\ntap monthSpinner/04\nwait 150\n"
				+ "tap BirthPanel/OnNext\nwait 100\ntap BirthConfirmPanel/OnNext\n", () => PanelManager.Instance.HasPanel("GeneralAlertPanel")),
				"no refusal: " + Scenes.CurrentMainState());
			Assert.True(Session.current.user.birth.canPurchase, "no adult's birthday kept");
			Assert.Equal(0L, (long)Session.current.user.gold);
			Assert.True(Taps("tap okButton\n", () => !PanelManager.Instance.HasPanel("BuildPanel")), "the shop stays open");
		}

		[Fact]
		public void ARankedPlayerFollowedOneWayOffersNoFollowExchange()
		{
			var player = new UserRelationshipModel(2, "JP");
			var row = new ViewModels.PlayerViewModel(new UserRankModel(1, 0, player));
			player.UpdateFollow(true, false);
			Assert.False(row.isFollowExchange);
			player.UpdateFollow(true, true);
			Assert.True(row.isFollowExchange);
		}
	}
}
