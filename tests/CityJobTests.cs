using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using President.Models;
using President.Models.Defs;
using President.Player;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The city's jobs as a new player reaches them from the start (StartTests' boot, server
	/// stand-in in this process): the placeholder data's first-level buildings cost at most the
	/// first tutorial scene's 100 coin and build in 10 seconds of the wall clock, which the game's
	/// clock follows; so these tests tap on at its pace.
	/// </summary>
	public class CityJobTests : IDisposable
	{
		readonly StartTests m_start = new StartTests();

		public void Dispose()
		{
			m_start.Dispose();
		}

		/// <summary>Buys the first-level building from the shop's group and places it at the screen point (where the placement puts it without one).</summary>
		static string Build(string group, string building, string point, int settle = 100)
		{
			return "wait 100\ntap BTN_BUILD\nwait 300\n" + "tap " + group + "\nwait 100\n" + "tap " + building + "\nwait " + settle + (point == null ? "" : "\ntap " + point) + "\nwait 10\ntap Attept\nwait 10\n";
		}

		/// <summary>
		/// Plays the taps on at the pace of the wall clock until done (a minute at most); what they
		/// and the game printed is kept in taps for a failure's message.
		/// </summary>
		internal static bool Go(string taps, Func<bool> done)
		{
			var fingers = new Fingers(new StringReader(taps));
			fingers.Start();
			var clock = Stopwatch.StartNew();
			var log = new StringWriter();
			var output = Console.Out;
			Console.SetOut(log);
			try
			{
				while (clock.Elapsed.TotalSeconds < 180 && !done())
				{
					fingers.Apply();
					Engine.Step();
					Thread.Sleep(10);
				}
			}
			finally
			{
				Console.SetOut(output);
				printed = log.ToString();
			}
			return done();
		}

		internal static string printed;

		/// <summary>A new mayor in the city, then the taps on at the wall clock's pace until done.</summary>
		static bool Play(string taps, Func<bool> done)
		{
			return StartTests.Play(StartTests.NAME, () => Scenes.CurrentMainState() == "InGameState" && Session.current.self.name == "Mayor") && Go(taps, done);
		}

		/// <summary>
		/// The complete button on the bar of a building under construction, tapped again after a
		/// while if the first tap found the city busy.
		/// </summary>
		const string COMPLETE = "wait 30\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\nwait 150\ntap buildingBar(Clone)/CompleteIcon/CompleteButton\n";

		static UserModel user { get { return Session.current.user; } }

		static Grid.Building Find(int building)
		{
			return Grid.GridFacade.Instance == null ? null : Grid.GridFacade.Instance.buildings.LastOrDefault(x => x.model.def.id == building);
		}

		static bool Completable(int building)
		{
			var found = Find(building);
			return found != null && ((BuildingModel)found.model).isCompletable;
		}

		const int HOUSE = 81, SHOP = 101, POWER_PLANT = 201;

		[Fact]
		public void AHouseGivesItsPeopleTheNextLevelAndItsTutorialScene()
		{
			Assert.True(Play(Build("STORE_GROUP_HOUSE", "BUILDING_HOUSE", "320 400"), () => Find(HOUSE) != null), "no house: " + Scenes.CurrentMainState());
			Assert.Equal(0, user.population.currentPeople);
			Assert.True(Go("", () => Completable(HOUSE)), "the house was not built in time");

			// Its complete button brings its people, and 10 people the second level.
			Assert.True(Go(COMPLETE, () => Scenes.CurrentMainState() == "LevelUpState"), "no level-up: " + Scenes.CurrentMainState());
			Assert.Equal(10, user.population.currentPeople);
			Assert.Equal(2, user.level.id);

			// Its screen closed, the scene of the second level plays.
			var scene = Def<SceneDef>.Get(2);
			Assert.Contains(scene, user.scenes.Select(x => x.Value));
			Assert.True(Go("wait 30\ntap OnRequestClose\n", () => !user.scenes.Any(x => x.Value == scene)), "the level's scene was not played: " + Scenes.CurrentMainState());
		}

		/// <summary>
		/// A house bought at the screen point (once the city has moved to the placement) or where the placement puts it, built
		/// and completed, and the level-up screen its people bring closed again.
		/// </summary>
		static bool House(string point)
		{
			var level = user.level.id;
			var houses = user.buildings.Count(x => x.def.id == HOUSE);
			return Go(Build("STORE_GROUP_HOUSE", "BUILDING_HOUSE", point, 300), () => user.buildings.Count(x => x.def.id == HOUSE) > houses)
				&& Go("", () => Completable(HOUSE))
				&& Go(COMPLETE, () => Scenes.CurrentMainState() == "LevelUpState")
				&& Go("wait 30\ntap OnRequestClose\n", () => user.level.id > level && JoinTests.InCity());
		}

		/// <summary>
		/// A road where the shop's placement puts it, then the house beside it: the placement
		/// begins on free ground next to the road, where the tap moves the house.
		/// </summary>
		const string ROAD = "wait 100\ntap BTN_BUILD\nwait 300\ntap STORE_GROUP_ROAD\nwait 100\ntap BUILDING_ROAD\nwait 100\ntap Attept\nwait 30\ntap Cancel\n", BY_ROAD = "320 662";

		[Fact]
		public void ATroubleOnAHouseByARoadEndsWithItsReward()
		{
			// Two houses bring the trouble level; the first stands by a road, which lets a trouble reach it.
			Assert.True(Play(ROAD, () => user.buildings.Any(x => x.isRoad) && Grid.GridFacade.Instance.GetCurrentState() is Grid.GridViewer && JoinTests.InCity()), "no road: " + Scenes.CurrentMainState());
			Assert.True(House(BY_ROAD) && House(null), "not at the trouble level: " + Scenes.CurrentMainState());
			Assert.True(Def<ConstantsDef>.GetAll().First().happeningTriggerLevel.id <= user.level.id);
			Assert.Single(user.buildings, x => x.def.id == HOUSE && x.isConnectedToRoad);

			var level = user.level.id;
			Assert.True(Go("", () => Convert.ToInt32(Server.Trees.User(m_start.m_server.users.all.Single())["levelId"]) == level), "the level has not reached the server");

			// The next login reserves a trouble, which strikes the house and burns out; its reward is paid (a
			// trouble a staff's skill rescued would show it in HappeningCompletePanel).
			Assert.True(LogInAgain(() => Scenes.CurrentMainState() == "InGameState" && Session.current.happenings.Any()), "no trouble: " + Scenes.CurrentMainState());
			var coin = (long)user.coin;
			Assert.True(Go("", () => !Session.current.happenings.Any() && (long)user.coin > coin), "the trouble has not ended with its reward");
		}

		[Fact]
		public void AHuntAfterTheFriendTownSceneStaysReservedInTheCitysSinglePlay()
		{
			// Three houses bring the fourth level, whose scene opens hunts; the server's next answer carries a Hunt_sync.
			Assert.True(Play("", JoinTests.InCity) && House("320 400") && House("160 400") && House("480 400"), "not at the fourth level: " + Scenes.CurrentMainState());
			Assert.True(Go("", () => Session.current.reservedHunt != null), "no hunt reached the city");

			// Session.SetHunt keeps it reserved while no friend connection is up (MultiPlayManager.isReady): in the
			// player's own city only GreetFriendConnectionState makes one, and nothing enters it (README, Left out).
		}

		/// <summary>The same player's next login, as the Player runs it again.</summary>
		internal static bool LogInAgain(Func<bool> done)
		{
			Singleton<President.AssetVersionManager>.Reset();
			Engine.Reset();
			return StartTests.Play("", done);
		}

		[Fact]
		public void TheThirdLoginBringsAGoldMineWhoseBalloonAsksForHelp()
		{
			// The first tutorial scene, played, has reached the server.
			var first = Def<SceneDef>.GetAll().OrderBy(x => x.id).First().id;
			Assert.True(Play("", () => JoinTests.InCity() && !Server.Trees.List(m_start.m_server.users.all.Single().city, "scenes").Any(x => Convert.ToInt32(x) == first)), "no city: " + Scenes.CurrentMainState());
			Assert.True(LogInAgain(JoinTests.InCity), "second login: " + Scenes.CurrentMainState());
			Assert.Null(Session.current.surprise);

			// The third login's gold mine stands by the city as its building (378).
			Assert.True(LogInAgain(() => JoinTests.InCity() && Session.current.surpriseObject != null), "no gold mine: " + Scenes.CurrentMainState());
			var mine = Assert.IsType<Grid.SurpriseGoldMine>(Session.current.surpriseObject);
			Assert.Contains(Grid.GridFacade.Instance.virtualBuildings.buildings, x => x.model.def.id == 378);

			// Its balloon's tap sends the call for help, and the balloon goes.
			var balloon = (ViewModels.SurpriseViewModel)mine.GetComponent<Binders.BindingContext>().viewModel;
			Assert.True(Go("wait 300\ntap OnBalloon\n", () => !balloon.isShowBalloon), "the balloon was not tapped");
		}

		[Fact]
		public void AGoldMineWhoseBottomSpotIsTakenStaysOutsideTheTown()
		{
			// A town wide enough that the bottom side's spot (x 8, below the town) lies under it, and a house on that spot.
			Assert.True(Play("", JoinTests.InCity), "no city: " + Scenes.CurrentMainState());
			var town = Session.current.self.area.range = RectArea.FromMinMax(8, 8, 31, 31);
			Session.current.buildings.Manage(new BuildingModel(Def<BuildingDef>.Get(HOUSE).defaultParam, 8, 32, false, null, user));
			var at = new GameObject().AddComponent<Grid.SurpriseGoldMine>().GetPosition(3);
			Assert.DoesNotContain(new RectArea((int)at.x, (int)at.y, 2, 2), x => town.Contains(x));
		}

		[Fact]
		public void TheSecondLevelsMobBringsAMessageWhoseRewardIsPaid()
		{
			Assert.True(Play(ROAD, () => user.buildings.Any(x => x.isRoad) && Grid.GridFacade.Instance.GetCurrentState() is Grid.GridViewer && JoinTests.InCity()), "no road: " + Scenes.CurrentMainState());
			Assert.True(House(BY_ROAD), "no second level: " + Scenes.CurrentMainState());

			// The second level's scene sends a mob out of the house with a message, to walk the road.
			Grid.Mob mob = null;
			Assert.True(Go("", () => (mob = MobController.Instance.mobs.FirstOrDefault(x => x.message != null && x.charactor != null)) != null), "no mob");
			Assert.NotNull(mob.charactor.GetComponent<Animator>().runtimeAnimatorController);

			// A tap on it opens its message, which pays the message's reward. It walks round the road,
			// part of the way behind the house, where a tap selects the house: it is tapped again.
			var coin = (long)user.coin;
			Assert.True(mob.message.showBalloon);
			Assert.True(Go(string.Concat(Enumerable.Repeat("tap mob_1\nwait 60\n", 10)), () => !mob.message.showBalloon), "the message did not open: " + printed);
			Assert.True(Go("", () => (long)user.coin > coin), "no reward: " + Scenes.CurrentMainState());
		}

		[Fact]
		public void ACoinMakersCoinIsCollectedWithItsIcon()
		{
			Assert.True(Play(Build("STORE_GROUP_COMMERCE", "BUILDING_SHOP", "320 400"), () => Find(SHOP) != null), "no coin maker: " + Scenes.CurrentMainState());
			Assert.True(Go("", () => Completable(SHOP)), "the coin maker was not built in time");
			Assert.True(Go(COMPLETE, () => ((BuildingModel)Find(SHOP).model).completed), "not completed");

			// Half its cycle on, its coin icon shows; a tap on the building collects what it made.
			var coin = (long)user.coin;
			Assert.True(Go("", () => ((BuildingModel)Find(SHOP).model).isCollectable), "nothing to collect");
			Assert.True(Go("wait 60\ntap b_BUILDING_SHOP_101\nwait 150\ntap b_BUILDING_SHOP_101\n", () => (long)user.coin > coin), "no coin collected");
			Assert.False(((BuildingModel)Find(SHOP).model).isCollectable);
		}

		[Fact]
		public void APowerPlantsSkillCollectsTheCoinMakersCoin()
		{
			Assert.True(Play(Build("STORE_GROUP_COMMERCE", "BUILDING_SHOP", "320 400") + Build("STORE_GROUP_ELECTRICITY", "BUILDING_POWER_PLANT", "480 400"), () => Find(POWER_PLANT) != null), "no plant: " + Scenes.CurrentMainState());
			var shop = (BuildingModel)Find(SHOP).model;
			var plant = (BuildingModel)Find(POWER_PLANT).model;
			Assert.True(Go("", () => plant.isCompletable) && Go(COMPLETE, () => shop.completed && plant.completed), "not built");

			// Once the coin maker is full and the plant's skill offered, its balloon's skill collects it.
			Func<bool> ready = () => shop.GetCollectStatus() == BuildingModel.CollectStatus.COMPLETE && plant.IsDisplayingActiveSkillBalloon;
			Assert.True(Go("", ready) || Go("", ready), "the skill was not offered");
			var coin = (long)user.coin;
			Assert.True(Go("wait 60\ntap b_BUILDING_POWER_PLANT_201\nwait 150\ntap OnUse\n", () => (long)user.coin > coin), "no coin collected: " + Scenes.CurrentMainState() + "\n" + printed);
			Assert.False(shop.isCollectable);
		}

		[Fact]
		public void ABuildingsSkillIsUsedFromItsBalloon()
		{
			Assert.True(Play(Build("STORE_GROUP_COMMERCE", "BUILDING_SHOP", "320 400"), () => Find(SHOP) != null), "no shop: " + Scenes.CurrentMainState());
			var shop = (BuildingModel)Find(SHOP).model;
			Assert.True(Go("", () => shop.isCompletable) && Go(COMPLETE, () => shop.completed), "the shop was not built");

			// Its skill's cool time run out, its balloon shows once its coin is collected; the
			// balloon's window uses the skill.
			Assert.True(Go("", () => shop.IsDisplayingActiveSkillBalloon && shop.isCollectable), "the skill was not offered");
			Assert.True(Go("wait 60\ntap b_BUILDING_SHOP_101\nwait 100\ntap skillIcon\nwait 100\ntap ACTIVESKILL_WINDOW/OnUse\n", () => Scenes.CurrentMainState() == "StaffInvokeEffectState"), "the skill was not used: " + Scenes.CurrentMainState() + "\n" + printed);
			Assert.True(shop.abilities.OfType<BoostCoinAbilityModel>().Any());
			Assert.False(shop.CanInvokeActiveSkill());

			// Once the server holds the boost, the next login keeps its coin collected, its skill's
			// cool time and its coin boost.
			var hash = shop.hash;
			Assert.True(Go("", () => Server.Trees.List(Server.Trees.List(m_start.m_server.users.all.Single().city, "buildings")
				.Cast<System.Collections.Generic.Dictionary<string, object>>().Single(x => (string)x["hash"] == hash), "abilities").Any()), "the skill was not sent");
			Assert.True(LogInAgain(JoinTests.InCity), "next login: " + Scenes.CurrentMainState());
			shop = (BuildingModel)Find(SHOP).model;
			Assert.False(shop.isCollectable);
			Assert.False(shop.CanInvokeActiveSkill());
			Assert.True(shop.abilities.OfType<BoostCoinAbilityModel>().Any());
		}

		const int FIRE_STATION = 261;

		[Fact]
		public void AFireStationsSkillRescuesATroubleWhoseRewardItShows()
		{
			// At the trouble level (ATroubleOnAHouseByARoadEndsWithItsReward) a fire station, whose range
			// holds the house by the road.
			Assert.True(Play(ROAD, () => user.buildings.Any(x => x.isRoad) && Grid.GridFacade.Instance.GetCurrentState() is Grid.GridViewer && JoinTests.InCity()), "no road: " + Scenes.CurrentMainState());
			Assert.True(House(BY_ROAD) && House(null), "not at the trouble level: " + Scenes.CurrentMainState());
			Assert.True(Go(Build("STORE_GROUP_COMMERCE", "BUILDING_FIRE_STATION", null, 300), () => Find(FIRE_STATION) != null), "no fire station: " + Scenes.CurrentMainState());
			var station = (BuildingModel)Find(FIRE_STATION).model;
			Assert.True(Go("", () => station.isCompletable) && Go(COMPLETE, () => station.completed), "the fire station was not built");

			// Its skill cooled and its completion kept by the server, the next login brings the
			// trouble, and the station's balloon.
			var building = new Func<System.Collections.Generic.Dictionary<string, object>>(() => Server.Trees.List(m_start.m_server.users.all.Single().city, "buildings")
				.Cast<System.Collections.Generic.Dictionary<string, object>>().Single(x => (string)x["hash"] == station.hash));
			var notStarted = Convert.ToInt64(ObjSerializer.Serialize(DateTimeUtil.NotStarted));
			Assert.True(Go("", () => station.CanInvokeActiveSkill() && Convert.ToInt64(building()["completedAt"]) > notStarted), "the fire station's skill has not cooled");
			Assert.True(LogInAgain(() => Scenes.CurrentMainState() == "InGameState" && Session.current.happenings.Any()), "no trouble: " + Scenes.CurrentMainState());
			station = (BuildingModel)Find(FIRE_STATION).model;
			var trouble = Session.current.happenings.Single();

			// The balloon's window uses the skill: the rescue speeds the trouble's end, and its reward is shown.
			Assert.True(Go("wait 150\ntap b_BUILDING_FIRE_STATION_261/balloonRoot/skillIcon(Clone)/skillIcon\nwait 100\ntap ACTIVESKILL_WINDOW/OnUse\n", () => trouble.supportStaff != null), "the trouble was not rescued: " + Scenes.CurrentMainState() + "\n" + printed);
			Assert.True(Go("", () => Views.PanelManager.Instance.HasPanel("HappeningCompletePanel")), "no reward shown: " + Scenes.CurrentMainState());
			Assert.False(Session.current.happenings.Any());
			Assert.False(station.IsDisplayingActiveSkillBalloon);
		}
	}
}
