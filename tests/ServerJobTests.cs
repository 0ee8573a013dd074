using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using President.App;
using President.Models;
using President.Models.Defs;
using President.Networking;
using President.Server;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The jobs that wait on the server, through the client's own requests (HttpManager and the
	/// Api classes) against the game server stand-in started in this process on a free port, with
	/// the shipped master data. A second player is a second login with the player prefs emptied.
	/// </summary>
	public class ServerJobTests : IDisposable
	{
		readonly GameServer m_server;
		readonly Main m_main;
		readonly string m_prefsFolder;

		public ServerJobTests()
		{
			Engine.Reset();
			Engine.realTime = true;
			m_prefsFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "president-jobs-" + Guid.NewGuid().ToString("N"))).FullName;
			Engine.playerPrefsPath = m_prefsFolder;
			Engine.assetFolders["Assets/President/ExternalResources"] = Engine.resourcesPath;
			DefManager.LoadFromExternalResources();

			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var url = "http://" + IPAddress.Loopback + ":" + ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Environment.SetEnvironmentVariable(Credentials.SETTING_ENVIRONMENT_VARIABLE, url);
			m_server = new GameServer(url);
			m_server.Start();

			var network = new GameObject("Network");
			network.AddComponent<HTTP>();
			network.AddComponent<ApiRequester>();
			network.AddComponent<Credentials>();
			network.AddComponent<ApiRegionManager>();
			network.AddComponent<MultiPlayManager>();
			network.AddComponent<AssetLoader>();
			network.AddComponent<AssetDownloader>();
			m_main = new GameObject("Main").AddComponent<NetworkingTests.PrefsOnlyMain>();
			m_main.playerPrefsModel = PlayerPrefsModel.Load();
		}

		public void Dispose()
		{
			m_server.Stop();
			Environment.SetEnvironmentVariable(Credentials.SETTING_ENVIRONMENT_VARIABLE, null);
			Engine.Reset();
			Engine.realTime = false;
			Engine.playerPrefsPath = null;
			Directory.Delete(m_prefsFolder, true);
		}

		/// <summary>
		/// Sends a request whose callback takes no error, and runs frames until it answered.
		/// </summary>
		static T Wait<T>(Func<Action<T>, object> request)
		{
			var done = false;
			var result = default(T);
			request(r => { result = r; done = true; });
			Assert.True(Engine.RunUntil(() => done, 600), "no answer");
			return result;
		}

		static T Wait<T>(Func<Action<Error, T>, object> request, out Error error)
		{
			var done = false;
			var result = default(T);
			Error received = null;
			request((e, r) => { received = e; result = r; done = true; });
			Assert.True(Engine.RunUntil(() => done, 600), "no answer");
			error = received;
			return result;
		}

		/// <summary>
		/// Logs in as a new player (the prefs emptied first) and sets the player as Main's.
		/// </summary>
		LoginModel NewPlayer()
		{
			m_main.playerPrefsModel.token = null;
			Error error;
			var login = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.False(error.hasError, error.ToString());
			m_main.loginUserModel = login.self;
			return login;
		}

		/// <summary>
		/// A running tournament is listed; an entry with no other player waiting is matched, after
		/// the tournament's standby time, against a computer's mayor: the matchmaking channel gets
		/// MatchingCompleteMsg, the battle's login holds both players' head offices and the
		/// tournament's coin, and the finish ranks the player first by the people reported.
		/// </summary>
		[Fact]
		public void AnEntryIsMatchedAgainstTheComputerAndFinishes()
		{
			var login = NewPlayer();
			Error error;
			var tournaments = Wait<List<TournamentModel>>(cb => new President.Models.Apis.Tournament.List().Request(cb), out error);
			Assert.False(error.hasError, error.ToString());
			var open = tournaments.First(x => x.Is1on1() && !x.isPractice);
			Assert.True(open.startAt <= DateTime.UtcNow && DateTime.UtcNow < open.endAt);

			var connected = false;
			var completed = false;
			MultiPlayManager.Instance.Use(MultiPlayManager.Usage.MATCHMAKE, e => connected = !e.hasError);
			Assert.True(Engine.RunUntil(() => connected, 600), "no matchmaking channel");
			MultiPlayManager.Instance.OnReceiveMsg += msg => msg.Dispatch<MatchingCompleteMsg>(m => completed = true);
			var match = Wait<MatchMakingModel>(cb => new President.Models.Apis.MatchMaking.Start(open, string.Empty).Request(cb), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.Equal(login.self.id, match.users.Single().id);
			Assert.True(Engine.RunUntil(() => completed, 2000), "no MatchingCompleteMsg");

			Wait<None>(cb => new President.Models.Apis.MatchMaking.Finish().Request(cb), out error);
			var area = Wait<MultiAreaModel>(cb => new President.Models.Apis.MultiPlay.GetMultiArea().Request(cb), out error);
			Assert.Equal(2, area.users.Count);
			var battle = Wait<MultiLoginModel>(cb => new President.Models.Apis.MultiPlay.Start(area.multiAreaId, 0).Request(cb), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.Equal(open.coin, battle.user.coin);
			Assert.True(battle.otherUsers.Single().isNpc);
			Assert.Equal(2, battle.buildings.Count(x => x.def.type.isHead));

			var mine = battle.areas.Get(battle.user);
			mine.people = 10;
			var finish = Wait<FinishModel>(cb => new President.Models.Apis.MultiPlay.Finish(battle.areas.ToList()).Request(cb), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.Equal(1, finish.rank);
			Assert.True(finish.afterRate > finish.beforeRate);
		}

		/// <summary>
		/// Sends actions as the player of login.
		/// </summary>
		void Send(LoginModel login, params PresidentAction[] actions)
		{
			var session = login.DeriveSession();
			foreach (var action in actions)
			{
				action.executingContext = session.self;
			}
			var list = new ActionListModel(actions[0]);
			foreach (var action in actions.Skip(1))
			{
				list.Pack(action, true);
			}
			Error error;
			Wait<None>(cb => HttpManager.I.GenSendAction(list, 0).RequestWithRetry(cb), out error);
			Assert.False(error.hasError, error.ToString());
		}

		/// <summary>
		/// The player of login as if they had started the day before.
		/// </summary>
		void StartedYesterday(LoginModel login)
		{
			lock (m_server.users)
			{
				m_server.users.ById(login.self.id).firstDay = DateTime.UtcNow.Date.AddDays(-1);
			}
		}

		/// <summary>
		/// A new player has every mission of the master data; one the client reports cleared is
		/// gone from the mission list and from the next login, which holds the items it paid.
		/// </summary>
		[Fact]
		public void AClearedMissionLeavesTheList()
		{
			var login = (SingleLoginModel)NewPlayer();
			Assert.Equal(Def<MissionDef>.GetAll().Count(), login.missions.Count());
			var mission = login.missions.First(x => x.def.rewards.OfType<ItemReward>().Any());
			var reward = mission.def.rewards.OfType<ItemReward>().First();
			Send(login, new StartMissionAction(mission), new FinishMissionAction(mission));

			Error error;
			var missions = Wait<List<MissionModel>>(cb => HttpManager.I.MissionList(cb), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.DoesNotContain(missions, x => x.defId == mission.defId);
			var again = (SingleLoginModel)Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.Equal(login.missions.Count() - 1, again.missions.Count());
			Assert.Equal((int)reward.value, (int)again.self.items.Get(reward.item).count);
		}

		/// <summary>
		/// A road by the head office, with a house, a power plant and a water tower beside it (as
		/// README's lines place them): at the next login the road carries the plant's power and
		/// the tower's water to the house, whose second level needs them, and the house holds
		/// that level's people.
		/// </summary>
		[Fact]
		public void ARoadCarriesPowerAndWaterToAHouseAtTheNextLogin()
		{
			var login = NewPlayer();
			var head = login.buildings.Single(x => !x.def.isObject);
			Func<Func<BuildingParameterDef, bool>, StoreBuildingDef> store = which => Def<StoreBuildingDef>.GetAll().First(x => which(x.building.defaultParam));
			var road = store(x => x.building.type.isRoad);
			var house = store(x => Def<BuildingParameterDef>.GetAll().Any(p => p.building == x.building && p.level == 2 && p.needElectricity > 0 && p.needWater > 0));
			var plant = store(x => x.electricity > 0);
			var tower = store(x => x.water > 0);
			Send(login, new StartBuildingAction(new PriceModel(), road, (int)head.x - 1, (int)head.y + 1, false, true),
				new StartBuildingAction(new PriceModel(), house, (int)head.x - 2, (int)head.y + 2, false, true),
				new StartBuildingAction(new PriceModel(), plant, (int)head.x - 2, (int)head.y - 1, false, true),
				new StartBuildingAction(new PriceModel(), tower, (int)head.x - 2, (int)head.y + 1, false, true));

			Error error;
			var built = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Func<LoginModel, StoreBuildingDef, BuildingModel> find = (l, x) => l.buildings.Single(b => b.def == x.building);
			Assert.True(find(built, road).completed);
			var level = Def<BuildingParameterDef>.GetAll().Single(p => p.building == house.building && p.level == 2);
			Send(built, new FinishBuildingAction(find(built, plant)), new FinishBuildingAction(find(built, tower)), new FinishBuildingAction(find(built, house)),
				new StartLevelUpBuildingAction(built.self, new PriceModel(), find(built, house), level), new FinishLevelUpBuildingAction(find(built, house)));

			var again = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			var session = again.DeriveSession();
			session.buildings.UpdateResources();
			var supplied = session.buildings.Single(x => x.def == house.building);
			Assert.Equal(2, supplied.level);
			Assert.True(supplied.powerSupplied && supplied.waterSupplied);
			Assert.Equal(level.people, supplied.GetCurrentPeople());
		}

		/// <summary>
		/// Once the player reaches the trouble level of the master data, a login reserves a trouble
		/// for a kind of building the city has (a house built); the client's start of it takes the reservation,
		/// and the trouble burns on the house at the next login until it is completed.
		/// </summary>
		[Fact]
		public void ATroubleIsReservedAtTheTroubleLevel()
		{
			var login = NewPlayer();
			Error error;
			var trigger = Def<ConstantsDef>.GetAll().First().happeningTriggerLevel;
			Assert.Empty(login.reservedHappening);
			var houses = Def<StoreBuildingDef>.GetAll().First(x => HappeningTargetDef.GetAll().Any(t => t.buildingType == x.building.type));
			Send(login, new StartBuildingAction(new PriceModel(), houses, 0, 0, false, true), new LevelUpAction(trigger));

			var again = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			var reserve = again.reservedHappening.Single();
			var house = again.buildings.Single(x => !x.def.type.isHead && !x.def.isObject);
			Assert.Contains(HappeningTargetDef.Get(reserve.happening.happeningDef), x => x == house.def.type);
			Assert.True(again.happeningMaxNum > 0);

			Send(again, new StartHappeningAction(house, reserve));
			var later = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.NotEqual(reserve.userHappeningId, later.reservedHappening.Single().userHappeningId);
			var burning = later.DeriveSession().buildings.GetByHash(house.hash);
			Assert.Equal(reserve.userHappeningId, burning.happening.userHappeningId);
			Send(later, new CompleteHappeningAction(burning));
			Assert.Empty(Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error).happenings);
		}

		/// <summary>
		/// A player asks for an item; another sees the request at login and in the exchange list,
		/// gives one of theirs (the wood of a login bonus), and the item is in the asker's present
		/// box; a second gift to the same request is refused.
		/// </summary>
		[Fact]
		public void AnItemAskedForIsGivenByAnotherPlayer()
		{
			var asker = NewPlayer();
			Error error;
			var wood = Def<ItemDef>.Get(1);
			Wait<SocialExchangeInfoModel>(cb => new Models.Apis.RequestExchange(wood).Request(cb), out error);
			Assert.False(error.hasError, error.ToString());

			var giver = NewPlayer();
			StartedYesterday(giver);
			Send(giver, new CompleteSceneAction(Def<SceneDef>.GetAll().OrderBy(x => x.id).First()));
			var login = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.True(login.hasExchangeRequest);
			Wait<LoginBonusModel>(cb => HttpManager.I.LoginBonus(cb), out error);
			Wait<AcceptModel>(cb => HttpManager.I.AcceptAllPresent(cb));
			var request = Wait<SocialExchangeInfoModel>(cb => new Models.Apis.Exchange().Request(cb), out error).requests.Single();
			Assert.Equal(asker.self.id, request.user.id);
			Wait<None>(cb => new Models.Apis.Donate(request.id, request.rewardPoint).Request(cb), out error);
			Assert.False(error.hasError, error.ToString());
			Wait<None>(cb => new Models.Apis.Donate(request.id, request.rewardPoint).Request(cb), out error);
			Assert.True(error.hasError);

			m_main.playerPrefsModel.token = m_server.users.ById(asker.self.id).token;
			var present = Wait<List<PresentModel>>(cb => new Models.Apis.PresentList(0, 5).Request(cb), out error).Single();
			Assert.IsType<ItemPresent>(present.item);
		}

		/// <summary>
		/// A skill game's coin, which the client pays itself after the action's status was taken,
		/// and a mob's message's, which the server pays, are the player's at the next login.
		/// </summary>
		[Fact]
		public void ASkillGamesAndAMessagesCoinAreKeptAtTheNextLogin()
		{
			var login = NewPlayer();
			var head = login.DeriveSession().buildings.First(x => x.def.type.isHead);
			Send(login, new GetGameRewardActiveSkillAction(head, new CoinReward { value = 50 }));
			var message = Wait<RewardWithEventModel>(cb => HttpManager.I.MessageReward(1, false, -1, 0, cb));
			var again = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out Error error);
			Assert.Equal(50 + message.rewards.OfType<CoinReward>().Sum(x => (long)x.value), (long)again.self.coin);
		}

		/// <summary>
		/// No hunt comes before the tutorial scene that opens hunts is played; after it, the answer
		/// carries a Hunt_sync action, once while the hunt runs.
		/// </summary>
		[Fact]
		public void AHuntComesOnceItsTutorialSceneIsPlayed()
		{
			var login = NewPlayer();
			var received = new List<PresidentAction>();
			ApiRequester.Instance.OnReceiveResponse += response => received.AddRange(response.actionListModel ?? new List<PresidentAction>());
			Error error;
			Wait<NoticeModel>(cb => new Models.Apis.PresentCount().Request(cb), out error);
			Assert.Empty(received);

			Send(login, new CompleteSceneAction(SceneDef.Get("TUTORIAL_FRIEND_TOWN_INSTRUCTION")));
			Assert.IsType<HuntSyncAction>(received.Single());
			Wait<NoticeModel>(cb => new Models.Apis.PresentCount().Request(cb), out error);
			Assert.Single(received);
		}

		/// <summary>
		/// A player releases a second area of the master data, which the next login lists, and
		/// moves there: the next login is there, with its own head office, and lists the first
		/// too; moving back shows the house built in the first.
		/// </summary>
		[Fact]
		public void APlayerMovesToAnotherAreaAndBack()
		{
			var login = NewPlayer();
			var store = Def<StoreBuildingDef>.GetAll().First(x => !x.building.type.isHead);
			Send(login, new StartBuildingAction(new PriceModel(), store, 12, 12, false, true));
			var second = Def<AreaDef>.GetAll().First(x => x.id != login.self.area.def.id);
			Send(login, new AreaReleaseAction(second, null));
			Error error;
			Assert.Contains(Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error).areas, x => x.def.id == second.id);
			Assert.True(Wait<SuccessModel>(cb => new Models.Apis.AreaMove(second.id).Request(cb), out error).success);

			var there = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.Equal(second.id, there.areas.Get(there.self).def.id);
			Assert.Contains(there.areas, x => x.def.id == login.self.area.def.id);
			Assert.True(there.buildings.Single().def.type.isHead);

			Wait<SuccessModel>(cb => new Models.Apis.AreaMove(login.self.area.def.id).Request(cb), out error);
			var back = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.Contains(back.buildings, x => x.def.id == store.building.id);
		}

		/// <summary>
		/// A building lists its shipping orders; one shipped without its items is refused, one
		/// paid with gold too, and one cancelled gives way to a new order after a wait.
		/// </summary>
		[Fact]
		public void ShippingOrdersAreShippedOnlyWithTheirItems()
		{
			var head = NewPlayer().buildings.Single(x => !x.def.isObject);
			Error error;
			var orders = Wait<List<ShippingModel>>(cb => new Models.Apis.Shipping.ShippingList(head).Request(cb), out error);
			Assert.Equal(3, orders.Count);
			Wait<ShippingModel>(cb => new Models.Apis.Shipping.Ship(head, orders[0]).Request(cb), out error);
			Assert.True(error.hasError);
			Wait<ShippingModel>(cb => new Models.Apis.Shipping.ShipWithGold(head, orders[0], 10).Request(cb), out error);
			Assert.True(error.hasError);

			var next = Wait<ShippingModel>(cb => new Models.Apis.Shipping.Cancel(head, orders[0]).Request(cb), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.NotEqual(orders[0].hash, next.hash);
			Assert.True(next.startedAt > DateTime.UtcNow);
		}

		/// <summary>
		/// A building put into storage is in storage at the next login, not in the city; the
		/// recycle laboratory lists it, and refuses to recycle it, as the master data gives no item
		/// for taking it down.
		/// </summary>
		[Fact]
		public void AStoredBuildingIsListedForRecycling()
		{
			var login = NewPlayer();
			var store = Def<StoreBuildingDef>.GetAll().First(x => !x.building.type.isHead && !Def<BuildingDeleteRewardDef>.GetAll().Any(r => r.building == x.building));
			var build = new StartBuildingAction(new PriceModel(), store, 12, 12, false, true);
			Send(login, build);
			var built = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out Error error);
			Send(built, new StorageBuildingAddAction(built.buildings.Single(x => !x.def.type.isHead && !x.def.isObject)));

			var again = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.DoesNotContain(again.buildings, x => x.def == store.building);
			Assert.Equal(1, again.self.storageBuildings.Count(store.building));
			var recycle = Wait<RecycleResponseModel>(cb => new Models.Apis.RecycleList(store.building.id).Request(cb), out error).recycleList.Single();
			Assert.Equal(store.building.id, recycle.buildingId);
			Wait<RecycleExecuteResponseModel>(cb => new Models.Apis.RecycleExecute(recycle, again.buildings.Single(x => !x.def.isObject)).Request(cb), out error);
			Assert.True(error.hasError);
		}

		/// <summary>
		/// A house's level-up under way is still under way at the next login, and a park's rank-up,
		/// its wood used, started and completed, leaves the building of its master data's row at the
		/// one after.
		/// </summary>
		[Fact]
		public void ALevelUpUnderWayAndARankUpAreKeptAtTheNextLogin()
		{
			var login = NewPlayer();
			var wood = Def<ItemDef>.Get(1);
			var rankUp = Def<BuildingPromotionDef>.GetAll().First();
			var park = Def<StoreBuildingDef>.GetAll().First(x => x.building.defaultParam == rankUp.mainBuilding);
			var house = Def<StoreBuildingDef>.GetAll().First(x => x != park && !x.building.type.isHead && Def<BuildingParameterDef>.GetAll().Any(p => p.building == x.building && p.level == 2));
			Send(login, new StartBuildingAction(new PriceModel(), house, 12, 12, false, true), new StartBuildingAction(new PriceModel(), park, 16, 12, false, true));
			var built = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out Error error);
			Func<LoginModel, StoreBuildingDef, BuildingModel> find = (l, x) => l.buildings.Single(b => b.def == x.building);
			var level = Def<BuildingParameterDef>.GetAll().Single(p => p.building == house.building && p.level == 2);
			Send(built, new BuyItemAction(new ItemModel(wood, 1), new PriceModel()), new FinishBuildingAction(find(built, house)), new FinishBuildingAction(find(built, park)),
				new StartLevelUpBuildingAction(built.self, new PriceModel(), find(built, house), level),
				new StartPromotionBuildingAction(built.self, new PriceModel(0, 0, 0, new List<ItemModel> { new ItemModel(wood, 1) }), new PromotionContext(rankUp, find(built, park), new List<BuildingModel>(), false)));

			var again = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.IsType<LevelUpPromotionModel>(find(again, house).promotion);
			Assert.Equal(0, again.self.items.GetCount(wood));
			Assert.Equal(rankUp, Assert.IsType<NormalBuildingPromotionModel>(find(again, park).promotion).def);
			Send(again, new FinishPromotionBuildingAction(find(again, park)));

			var later = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			var promoted = later.buildings.Single(x => x.buildingParam == rankUp.toParam);
			Assert.Null(promoted.promotion);
			Assert.IsType<LevelUpPromotionModel>(find(later, house).promotion);
		}

		/// <summary>
		/// A plank under way in a factory is still under way at the next login, with its results
		/// and its wood used, and a coin maker's remodel, delivered, developed and completed, is done.
		/// </summary>
		[Fact]
		public void AProductionUnderWayAndARemodelDoneAreKeptAtTheNextLogin()
		{
			var login = NewPlayer();
			var plank = Def<BuildingProductItemDef>.GetAll().First(x => x.needItems.Any());
			var factory = Def<StoreBuildingDef>.GetAll().First(x => x.building.defaultParam == plank.building);
			var remodel = Def<BuildingRemodelDef>.GetAll().First();
			var shop = Def<StoreBuildingDef>.GetAll().First(x => BuildingRemodelDef.Get(x.building).Contains(remodel));
			Send(login, new StartBuildingAction(new PriceModel(), factory, 12, 12, false, true), new StartBuildingAction(new PriceModel(), shop, 16, 12, false, true));
			var built = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out Error error);
			Func<LoginModel, StoreBuildingDef, BuildingModel> find = (l, x) => l.buildings.Single(b => b.def == x.building);
			var wood = Def<ItemDef>.Get(plank.needItems.Single().id);
			var model = new BuildingRemodelModel(remodel);
			Send(built, new BuyItemAction(new ItemModel(wood, plank.needItems.Single().count), new PriceModel()),
				new FinishBuildingAction(find(built, factory)), new StartProductItemAction(find(built, factory), plank), new FinishBuildingAction(find(built, shop)),
				new BuildingRemodelDeliveryAction(remodel.price, model, find(built, shop)), new BuildingRemodelDevelopStartAction(model, find(built, shop)), new BuildingRemodelDevelopCompleteAction(model, find(built, shop)));

			var again = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			var productItem = find(again, factory).productItem;
			Assert.Equal(plank, productItem.GetItem(0));
			Assert.NotNull(productItem.GetResult(0));
			Assert.False(productItem.isCompletedItem(find(again, factory), 0));
			Assert.Equal(0, again.self.items.GetCount(wood));
			Assert.True(again.remodels.Single().isCompleted);
		}

		/// <summary>
		/// A coin maker completed 20 s after it was built has its coin cycle from its completion at
		/// the next login, as in the session that completed it.
		/// </summary>
		[Fact]
		public void ACoinMakersCycleRunsFromItsCompletionAtTheNextLogin()
		{
			var login = NewPlayer();
			var shop = Def<StoreBuildingDef>.GetAll().First(x => x.building.id == 101);
			Send(login, new StartBuildingAction(new PriceModel(), shop, 12, 12, false, true));
			var built = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out Error error);
			TimeProvider.SetDefaultProvider(new ManualTimeProvider(TimeProvider.time.AddSeconds(20), null));
			var complete = new FinishBuildingAction(built.buildings.Single(b => b.def == shop.building));
			TimeProvider.UnsetDefaultProvider();
			Send(built, complete);

			var again = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.InRange((again.buildings.Single(b => b.def == shop.building).collectedAt - complete.time).TotalSeconds, -1, 1);
		}

		/// <summary>
		/// A player's third login brings a gold mine; a follower's visit shows it once its owner
		/// has asked for help (Surprise_send).
		/// </summary>
		[Fact]
		public void AGoldMineIsShownToAFollowerOnceItsOwnerAsksForHelp()
		{
			var owner = NewPlayer();
			var token = m_main.playerPrefsModel.token;
			Send(owner, new CompleteSceneAction(Def<SceneDef>.GetAll().OrderBy(x => x.id).First()));
			Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out Error error);
			var third = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.NotNull(third.surprise);

			NewPlayer();
			var visitor = m_main.playerPrefsModel.token;
			Wait<FriendUserModel>(cb => new Models.Apis.Follow(owner.self.id).Request(cb), out error);
			Func<FriendLoginModel> visit = () => Wait<FriendLoginModel>(cb => new Models.Apis.ShowFriend { userId = owner.self.id }.Request(cb), out error);
			Assert.Null(visit().surprise);

			m_main.playerPrefsModel.token = token;
			Send(owner, new SurpriseSendAction(third.surprise.id));
			m_main.playerPrefsModel.token = visitor;
			Assert.Equal(third.surprise.id, visit().surprise.id);
		}
	}
}
