using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using President.App;
using President.Models;
using President.Models.Defs;
using President.Player;
using President.Server;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The city's buildings as a new user plays them with taps, through the Player's scenes as
	/// StartTests plays them (the server stand-in in process on a free port).
	/// </summary>
	public class CityTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		/// <summary>
		/// The first tutorial scene's reward buys a house (the shop opens on the category last
		/// chosen), placed below the head office.
		/// </summary>
		const string SHOP = "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_HOUSE\nwait 100\ntap BUILDING_HOUSE\nwait 100\n";
		const string HOUSE = SHOP + "tap 320 400\ntap Attept\nwait 300\n";

		static Grid.Building House()
		{
			var facade = Grid.GridFacade.Instance;
			return facade == null ? null : facade.buildings.FirstOrDefault(x => x.model.def == Def<StoreBuildingDef>.Get(2).building);
		}

		[Fact]
		public void AHouseMovedByTapsLandsAtItsNewCellAndTheServerKeepsIt()
		{
			Vector2? placed = null;
			Func<bool> moved = () =>
			{
				var house = House();
				if (house == null) return false;
				placed = placed ?? house.pos;
				lock (m_start.m_server.users)
				{
					var kept = m_start.m_server.users.all.SelectMany(x => (List<object>)x.city["buildings"]);
					return house.pos != placed && kept.OfType<Dictionary<string, object>>().Any(x => (string)x["hash"] == house.buildingModel.hash
						&& Convert.ToInt32(x["x"]) == (int)house.pos.x && Convert.ToInt32(x["y"]) == (int)house.pos.y);
				}
			};
			Assert.True(StartTests.Play(StartTests.NAME + HOUSE + "tap BtnBuildingModity\nwait 30\ntap b_BUILDING_HOUSE_81\nwait 60\ntap 200 300\nwait 30\ntap Attept\n", moved),
				"the house did not move from " + placed + ": " + (House() == null ? "none" : House().pos.ToString()));
			Assert.IsType<Grid.GridViewer>(Grid.GridFacade.Instance.GetCurrentState());
		}

		[Fact]
		public void AHouseIsBuiltOnItsTimeAfterItsCompleteButtonOffersToFinishItNow()
		{
			Func<bool> offered = () => Views.PanelManager.Instance != null && Views.PanelManager.Instance.HasPanel("ConfirmBoostBuildingPanel");
			Assert.True(StartTests.Play(StartTests.NAME + HOUSE + "tap b_BUILDING_HOUSE_81\nwait 60\ntap complete\n", offered), "no complete-now confirm: " + Scenes.CurrentMainState());
			var house = House().buildingModel;
			Assert.False(house.completed);
			Assert.True(Tap("tap CancelButton\n", () => !offered(), 10), "the confirm stays");

			// The construction bar sees its time out (the game's clock is the wall clock's) and
			// shows the complete button over the house, whose tap completes it.
			Assert.True(Tap("", () => house.isCompletable, house.needTime.TotalSeconds + 10), "not completable after " + house.needTime);
			Tap("wait 30\ntap b_BUILDING_HOUSE_81\n", () => house.completed, 20);
			Assert.True(house.completed, "not completed after " + house.needTime + ": " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// A house's complete-now from the move mode's CompleteNow, with a speed ticket held (the
		/// login bonus's fourth day's item): the ticket chosen on the ticket panel completes it, and
		/// the next login has it complete.
		/// </summary>
		[Fact]
		public void ATicketFromTheMoveModesCompleteNowCompletesTheHouse()
		{
			var ticket = Def<ItemDef>.Get(4);
			Assert.True(StartTests.Play(StartTests.NAME + SHOP + "tap 320 400\ntap Attept\n", () => House() != null), "no house: " + Scenes.CurrentMainState());
			Session.current.user.items.Add(ticket, 1);
			Assert.True(Tap("wait 30\ntap BtnBuildingModity\nwait 30\ntap b_BUILDING_HOUSE_81\nwait 30\ntap CompleteNow\nwait 40\ntap UseTicket\nwait 60\ntap ITEM_SPEED_TICKET/OnSelect\nwait 10\ntap OnUseTicket\n",
				() => Session.current.user.items.GetCount(ticket) == 0, 8), "the ticket is not used: " + Scenes.CurrentMainState());
			Assert.True(House().buildingModel.completed, "the ticket did not complete the build");

			// Once the server holds its completion, the next login has the house complete.
			var hash = House().buildingModel.hash;
			Func<bool> kept = () =>
			{
				lock (m_start.m_server.users)
				{
					return m_start.m_server.users.all.SelectMany(x => (List<object>)x.city["buildings"]).OfType<Dictionary<string, object>>()
						.Any(x => (string)x["hash"] == hash && Convert.ToInt64(x["completedAt"]) > Convert.ToInt64(ObjSerializer.Serialize(DateTimeUtil.NotStarted)));
				}
			};
			Assert.True(Tap("", kept, 10), "the server did not keep the completion");
			Assert.True(CityJobTests.LogInAgain(JoinTests.InCity), "next login: " + Scenes.CurrentMainState());
			Assert.True(House().buildingModel.completed, "the house is under construction again");
		}

		/// <summary>
		/// Plays more taps in the game running, until done or for at most that many seconds.
		/// </summary>
		static bool Tap(string taps, Func<bool> done, double seconds)
		{
			var fingers = new Fingers(new StringReader(taps));
			fingers.Start();
			for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < seconds; )
			{
				fingers.Apply();
				Engine.Step();
			}
			// The finger of the last tap is lifted from the screen.
			for (int i = 0; i < 2; i++)
			{
				fingers.Apply();
				Engine.Step();
			}
			return done();
		}

		/// <summary>
		/// The city copied into the first saved layout, and its layout loaded.
		/// </summary>
		const string SAVE = "tap OnEdit\nwait 300\ntap EDIT_SAVEDATA_NAME/OnEdit\nwait 300\ntap OnEditCopy\nwait 100\ntap Ok\nwait 100\ntap OnEditSave\nwait 200\ntap okButton\nwait 300\nkey Escape\nwait 300\n";
		const string LOAD = "tap OnEdit\nwait 300\ntap EDIT_SAVEDATA_NAME/OnLoad\nwait 100\ntap Ok\n";

		/// <summary>
		/// The layout edit: the city copied into the first saved layout, the house then moved, and
		/// the layout loaded again puts it back where it was saved, which the server keeps.
		/// </summary>
		[Fact]
		public void ALoadedLayoutPutsAMovedHouseBackWhereItWasSaved()
		{
			Assert.True(StartTests.Play(StartTests.NAME + HOUSE, () => House() != null), "no house: " + Scenes.CurrentMainState());
			var saved = House().pos;
			const string MOVE = "tap BtnBuildingModity\nwait 30\ntap b_BUILDING_HOUSE_81\nwait 60\ntap 200 300\nwait 30\ntap Attept\n";
			Assert.True(Tap(SAVE + MOVE, () => House() != null && House().pos != saved, 60), "the house did not move: " + Scenes.CurrentMainState());
			Assert.Single(Main.Instance.playerPrefsModel.fieldSaveData.Single().buildings, x => x.x == (int)saved.x && x.y == (int)saved.y);

			Func<bool> back = () =>
			{
				lock (m_start.m_server.users)
				{
					var kept = m_start.m_server.users.all.SelectMany(x => (List<object>)x.city["buildings"]);
					return House() != null && House().pos == saved && Scenes.CurrentMainState() == "InGameState" && kept.OfType<Dictionary<string, object>>().Any(x => Convert.ToInt32(x["buildingId"]) == 81
						&& Convert.ToInt32(x["x"]) == (int)saved.x && Convert.ToInt32(x["y"]) == (int)saved.y);
				}
			};
			Assert.True(Tap(LOAD, back, 60), "the layout was not loaded: " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// A loaded layout with no entry for a house that cannot move (a material of the head
		/// office's rank-up, as if built after the save) leaves the house where it stands, and the
		/// head office, whose rank-up it cannot test, where it stood, not at its entry moved aside;
		/// the user is then no longer locked.
		/// </summary>
		[Fact]
		public void ALoadedLayoutLeavesAHouseThatCannotMoveAndHasNoEntryWhereItStands()
		{
			Func<bool> saved = () => Scenes.CurrentMainState() == "InGameState" && Main.Instance.playerPrefsModel.fieldSaveData != null && Main.Instance.playerPrefsModel.fieldSaveData.Any(x => x.buildings.Count > 0);
			Assert.True(StartTests.Play(StartTests.NAME + HOUSE, () => House() != null), "no house: " + Scenes.CurrentMainState());
			Assert.True(Tap(SAVE, saved, 60), "no layout saved: " + Scenes.CurrentMainState());
			var user = Session.current.user;
			var house = House().buildingModel;
			var head = user.buildings.Own(user).Single(x => x.def.type.isHead);
			var at = new[] { house.pos, head.pos };
			Main.Instance.playerPrefsModel.fieldSaveData.Single().buildings.RemoveAll(x => x.Hit(house));
			Main.Instance.playerPrefsModel.fieldSaveData.Single().buildings.Single(x => x.Hit(head)).x += 2;
			user.buildings.Unmanage(head);
			head.PromotionStart(user, Def<BuildingPromotionDef>.GetAll().First(), new List<BuildingModel> { house }, false);
			user.buildings.Manage(head);
			Assert.False(house.IsMoveable(user));

			var edited = false;
			Func<bool> loaded = () => (edited |= Scenes.CurrentMainState() == "EditSelectState") && Scenes.CurrentMainState() == "InGameState";
			Assert.True(Tap(LOAD, loaded, 60), "the layout was not loaded: " + Scenes.CurrentMainState());
			Assert.Equal(at, new[] { house.pos, head.pos });
			Assert.False(user.locker.isLocked, "the user stays locked");
		}

		/// <summary>
		/// A new city's land holds the master data's obstacles: a tree brought into view and tapped
		/// shows its removal for coin, which takes the coin, gives the removal's items and sends
		/// BuildingObject_releaseObjectWithCoin; the server keeps the tree gone.
		/// </summary>
		[Fact]
		public void ATreeOnTheLandIsRemovedForItsCoin()
		{
			// The first scene's coin pays for it.
			Assert.True(StartTests.Play(StartTests.NAME, () => Scenes.CurrentMainState() == "InGameState" && Session.current.self.name == "Mayor" && Session.current.user.coin > 0), "no coin: " + Scenes.CurrentMainState());
			var user = Session.current.user;
			var tree = Def<BuildingDeleteCoinDef>.GetAll().First();
			Func<int> trees = () => user.buildings.OfType<BlankBuildingModel>().Count(x => x.def == tree.building);
			var count = trees();
			var coin = (long)user.coin;
			Assert.True(Tap("wait 60\ndrag 100 300 600 600\nwait 30\ndrag 100 500 500 500\nwait 60\ntap b_BUILDING_TREE_302\nwait 100\ntap ReleaseUseCoin\n", () => trees() < count, 30), "no tree removed: " + Scenes.CurrentMainState());
			Assert.Equal(coin - tree.coin, (long)user.coin);
			var reward = (ItemReward)BuildingDeleteRewardDef.GetBuilding(tree.building).Single().reward;
			Assert.Equal((int)reward.value, user.items.GetCount(reward.item));
			Func<bool> kept = () =>
			{
				lock (m_start.m_server.users)
				{
					return Trees.List(m_start.m_server.users.all.Single().city, "buildings").Cast<Dictionary<string, object>>().Count(x => Convert.ToInt32(x["buildingId"]) == tree.building.id) == count - 1;
				}
			};
			Assert.True(Tap("", kept, 20), "the server keeps the tree");
		}

		/// <summary>
		/// The second level's presents (its master data's coin and points) are accepted from the
		/// present box; the points buy a row of land toward the first arrow; the next row costs
		/// more points than are left.
		/// </summary>
		[Fact]
		public void TheSecondLevelsPresentsBuyLandTowardAnArrowUntilThePointsRunOut()
		{
			Assert.True(StartTests.Play(StartTests.NAME + HOUSE, () => House() != null), "no house: " + Scenes.CurrentMainState());
			var house = House().buildingModel;
			Assert.True(Tap("", () => house.isCompletable, house.needTime.TotalSeconds + 10), "not completable after " + house.needTime);
			Assert.True(Tap("wait 30\ntap b_BUILDING_HOUSE_81\nwait 150\ntap b_BUILDING_HOUSE_81\n", () => Scenes.CurrentMainState() == "LevelUpState", 40), "no level-up: " + Scenes.CurrentMainState());

			var user = Session.current.user;
			var coin = (long)user.coin;
			var level = Def<LevelDef>.Get(2);
			Assert.Same(level, user.level);
			Assert.True(Tap("wait 30\ntap OnRequestClose\nwait 300\ntap BTN_PRESENT\nwait 300\ntap OnAcceptAll\n", () => user.battlePoint > 0, 60), "no presents accepted: " + Scenes.CurrentMainState());
			Assert.Equal(coin + level.rewards.OfType<CoinReward>().Sum(x => (long)x.value), (long)user.coin);
			Assert.Equal(level.rewards.OfType<BattlePointReward>().Sum(x => (long)(int)x.value), user.battlePoint);

			var range = user.area.range;
			const string LAND = "tap BTN_BUILD\nwait 300\ntap STORE_GROUP_LAND\nwait 100\ntap STORE_LAND\nwait 300\n";
			Func<Views.PanelExtendDirectionSelect> arrows = () => (Views.PanelExtendDirectionSelect)UnityEngine.Object.FindObjectOfType(typeof(Views.PanelExtendDirectionSelect));
			Assert.True(Tap("key Escape\nwait 300\nkey Escape\nwait 300\n" + LAND, () => arrows() != null, 60), "no arrows: " + Scenes.CurrentMainState());
			// The first arrow lies off the screen, up left: two drags bring it in.
			Assert.True(Tap("drag 80 800 440 550\nwait 20\ndrag 80 800 440 550\nwait 60\ntap directionButton(Clone)\nwait 100\ntap Ok\n", () => user.area.range.y != range.y, 30), "no land bought: " + Scenes.CurrentMainState());
			Assert.Equal(range.GetExpandedArea(Direction.UL, 1), user.area.range);
			Func<bool> kept = () =>
			{
				lock (m_start.m_server.users)
				{
					return Convert.ToInt32(((Dictionary<string, object>)((List<object>)m_start.m_server.users.all.Single().city["areas"]).Single())["fromY"]) == range.y - 1;
				}
			};
			Assert.True(Tap("", kept, 20), "the server did not extend the area");

			Func<bool> alerted = () => UnityEngine.Object.FindObjectsOfType(typeof(AlertMessage)).Cast<AlertMessage>().Any(x => x.GetComponent<TextMesh>().text == GameString.GetString(Message.Common_msg.BUILD_ERROR_FAILED_BY_BATTLE_POINT));
			Assert.True(Tap("wait 100\n" + LAND, alerted, 30), "no alert: " + Scenes.CurrentMainState());
			Assert.Equal(range.GetExpandedArea(Direction.UL, 1), user.area.range);
		}

		/// <summary>
		/// The level the constants name for a review asks for one after its level-up screen; its
		/// "later" goes back to the game and leaves the next such level to ask again.
		/// </summary>
		[Fact]
		public void TheReviewLevelAsksForAReviewAfterItsLevelUpScreen()
		{
			Assert.True(StartTests.Play(StartTests.NAME, () => Scenes.CurrentMainState() == "InGameState" && Session.current.self.name == "Mayor"), "no mayor: " + Scenes.CurrentMainState());
			// As user.TryLevelUp does it, for the review's level.
			Session.current.user.Execute(new LevelUpAction(Def<LevelDef>.Get(ConstantsDef.Instance.requestReviewLevel.First())));
			Assert.True(Tap("wait 100\ntap OnRequestClose\n", () => Views.PanelManager.Instance.HasPanel("ReviewPanel"), 30), "no review asked: " + Scenes.CurrentMainState());
			Assert.Equal("LevelUpState", Scenes.CurrentMainState());
			Assert.True(Tap("wait 100\ntap OnLater\n", () => Scenes.CurrentMainState() != "LevelUpState", 30), "the review stays: " + Scenes.CurrentMainState());
			Assert.False(Main.Instance.playerPrefsModel.dontShowReview);
		}

		/// <summary>
		/// A mayor of the fourth level with three houses (their 30 people; the stand-in keeps them
		/// as the houses' taps left them) logs in: the placement of a fourth begins on a house,
		/// a drag scrolls the city up, and a tap moves the house to free ground that was above the
		/// screen. Its 10 people bring the fifth level, whose review is put off, and its scene logs
		/// into the pseudo PvP.
		/// </summary>
		[Fact]
		public void AFourthHouseDraggedToFreeGroundBringsTheFifthLevelAndItsPvpScene()
		{
			Func<UserRecord> player = () => m_start.m_server.users.all.SingleOrDefault();
			Assert.True(StartTests.Play(StartTests.NAME, () => player() != null && player().city != null && !Trees.List(player().city, "scenes").Contains(1)), "no first scene: " + Scenes.CurrentMainState());
			var house = Def<StoreBuildingDef>.Get(2).building.id;
			lock (m_start.m_server.users)
			{
				foreach (var xy in new[] { new[] { 16, 22 }, new[] { 13, 23 }, new[] { 13, 26 } })
				{
					Trees.List(player().city, "buildings").Add(BlankAnswers.Serialize(new BuildingModel(Def<BuildingDef>.Get(house).defaultParam, xy[0], xy[1], false, null, new Users.Ref(player().id)) { completed = true }));
				}
				Trees.User(player())["levelId"] = 4;
				Trees.List(player().city, "scenes").RemoveAll(x => Convert.ToInt32(x) <= 4);
			}
			Singleton<AssetVersionManager>.Reset();
			Engine.Reset();
			Assert.True(StartTests.Play("", () => Scenes.CurrentMainState() == "InGameState" && Session.current.user.level.id == 4), "not at the fourth level: " + Scenes.CurrentMainState());
			var user = Session.current.user;

			Assert.True(Tap("wait 100\n" + SHOP + "drag 320 900 320 300\nwait 30\ntap 131 489\nwait 30\ntap Attept\n", () => user.buildings.Count(x => x.def.id == house) == 4, 60), "no fourth house: " + Scenes.CurrentMainState());
			// Where the tap reaches once the city has moved under the finger (without the drag, 16,20).
			var fourth = (BuildingModel)user.buildings.Last(x => x.def.id == house);
			Assert.Equal(new Vector2(22, 14), fourth.pos);
			Assert.True(Tap("", () => fourth.isCompletable, fourth.needTime.TotalSeconds + 10), "not completable after " + fourth.needTime);
			Assert.True(Tap("wait 30\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\n", () => Scenes.CurrentMainState() == "LevelUpState", 30), "no level-up: " + Scenes.CurrentMainState());
			Assert.Equal(40, user.population.currentPeople);
			Assert.Equal(5, user.level.id);

			Assert.True(Tap("wait 30\ntap OnRequestClose\nwait 100\ntap OnLater\n", () => Scenes.CurrentMainState() == "PvPStartState", 60), "no pseudo PvP: " + Scenes.CurrentMainState());
			Assert.True(Session.current.isPseudo);
		}

		[Fact]
		public void APlacementOnTheHeadOfficeIsRefusedWithAnAlert()
		{
			Func<bool> alerted = () => UnityEngine.Object.FindObjectOfType(typeof(AlertMessage)) != null;
			Assert.True(StartTests.Play(StartTests.NAME + SHOP + "tap b_BUILDING_HEAD_OFFICE_11\ntap Attept\n", alerted),
				"no alert: " + Scenes.CurrentMainState());
			var alert = (AlertMessage)UnityEngine.Object.FindObjectOfType(typeof(AlertMessage));
			Assert.False(string.IsNullOrEmpty(alert.GetComponent<TextMesh>().text));
			Assert.Null(House());
		}
	}
}
