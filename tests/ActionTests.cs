using System;
using System.Collections.Generic;
using System.Linq;
using President;
using President.App;
using President.Models;
using President.Models.Defs;
using President.Networking;
using President.Server;
using President.ViewModels;
using UnityEngine;
using Xunit;

namespace President.Tests.Unit
{
	/// <summary>
	/// The player's jobs run as the game runs them: a Session derived from a SingleLoginModel (the
	/// login answer of a new player, read with ObjSerializer) drives its SinglePlayExecutor, on the
	/// shipped master data. The server stays out: the executor hands each action to the
	/// IActionSender, which the tests replace (InjectableSingletonBehaviour.Inject) with a sender
	/// that accepts every action on Flush as the server would.
	/// </summary>
	public class ActionTests : IDisposable
	{
		const string ExternalResources = "Assets/President/ExternalResources";
		const int ROAD = 1;
		const int SHOP = 101;
		const int FACTORY = 151;
		const int POWER_PLANT = 201;
		const int WATER_TOWER = 202;
		const int RECYCLE_LABO = 154;
		const int PRODUCT_WITHOUT_MATERIALS = 2;

		/// <summary>
		/// Accepts on Flush every action it was handed, as the server does.
		/// </summary>
		class AcceptingSender : IActionSender
		{
			readonly Locker m_locker = new Locker();
			public readonly List<PresidentAction> sent = new List<PresidentAction>();
			readonly List<PresidentAction> m_queue = new List<PresidentAction>();

			public Locker locker { get { return m_locker; } }
			public event Action<Error> OnError = delegate { };
			public bool isWorking { get { return false; } }

			public void LockForComplete(SceneDef scene)
			{
			}

			public void RequestSend(PresidentAction action, UserModel user)
			{
				m_queue.Add(action);
			}

			public void DiscardAll()
			{
				m_queue.Clear();
			}

			public void Flush()
			{
				var actions = m_queue.ToList();
				m_queue.Clear();
				foreach (var action in actions)
				{
					sent.Add(action);
					action.SuccessSync();
				}
			}
		}

		readonly DateTime m_start = new DateTime(2026, 1, 1, 12, 0, 0);
		readonly ManualTimeProvider m_clock;
		readonly AcceptingSender m_sender = new AcceptingSender();
		readonly List<Error> m_errors = new List<Error>();
		readonly Session m_session;

		UserModel user { get { return m_session.user; } }

		public ActionTests()
		{
			Engine.Reset();
			Engine.assetFolders[ExternalResources] = Engine.resourcesPath;
			DefManager.LoadFromExternalResources();

			// Production reads the authorized (server) clock, everything else the default one:
			// the manual clock sets both, and the authorized clock stands still between the
			// settings (time scale 0).
			m_clock = new ManualTimeProvider(m_start, null);
			President.TimeProvider.Instance.timeScale = 0f;
			President.TimeProvider.Instance.ForceSetAuthorizedTime(m_start);
			President.TimeProvider.SetDefaultProvider(m_clock);

			// The scene "game" as the Player builds it (grid, GameUI...), and the services of
			// "main" that a session talks to.
			President.Player.Scenes.Register();
			Application.LoadLevel(President.Player.Scenes.GAME);
			Engine.Step();
			foreach (var service in new[] { typeof(MultiPlayManager), typeof(ApiRequester) })
			{
				new GameObject(service.Name).AddComponent(service);
			}
			InjectableSingletonBehaviour<ActionSender, IActionSender>.Inject(m_sender);

			// The login answer of a new player, with coin to spend.
			var city = new Cities().NewCity(new UserStore().Create("tests"));
			((Dictionary<string, object>)city["user"])["coin"] = 100000;
			var login = (SingleLoginModel)ObjSerializer.Deserialize(typeof(SingleLoginModel), new DeserializationRoot(city));

			m_session = login.DeriveSession();
			m_session.executor.OnError += m_errors.Add;
			// As GameUI.Setup does it, the game's view model goes to GameUI's BindingContext (the
			// actions mark it dirty). The rest of Setup fills widgets that the Player's
			// placeholder scene lacks, so only this part is done.
			var context = GameUI.Instance.GetComponent<President.Binders.BindingContext>()
				?? GameUI.Instance.gameObject.AddComponent<President.Binders.BindingContext>();
			context.SetViewModel(new GameViewModel(m_session, login.user));
		}

		public void Dispose()
		{
			InjectableSingletonBehaviour<ActionSender, IActionSender>.Inject(null);
			President.TimeProvider.UnsetDefaultProvider();
			President.TimeProvider.Instance.timeScale = 1f;
			President.TimeProvider.Instance.ForceSetAuthorizedTime(DateTime.UtcNow);
			Engine.Reset();
		}

		static StoreBuildingDef Store(int buildingId)
		{
			return Def<StoreBuildingDef>.GetAll().First(x => x.building.id == buildingId);
		}

		void AdvanceTime(TimeSpan span)
		{
			m_clock.SetTime(m_clock.GetTime() + span);
			President.TimeProvider.Instance.ForceSetAuthorizedTime(m_clock.GetTime());
		}

		// The game's own calls (user.Build, user.Modify, user.Collect...) are extension methods
		// internal to the game assembly; the tests make the same action and hand it to
		// user.Execute as those do.

		/// <summary>
		/// Builds at x, y, lets the server accept it and returns the new building, complete.
		/// </summary>
		BuildingModel Build(int buildingId, int x, int y)
		{
			// As user.Build (StartBuildingActionExtensions, internal to the game) does it.
			var action = user.Execute(new StartBuildingAction(PriceModel.Empty, Store(buildingId), x, y, false, false));
			m_sender.Flush();
			Assert.True(action.finished && !action.failed, "the build was not accepted");
			var building = action.model;
			if (!building.completed)
			{
				// Construction ends after its time; then the player completes it (user.Complete).
				Assert.False(building.isCompletable);
				AdvanceTime(building.buildingTimeRemainings);
				Assert.True(building.isCompletable);
				var complete = user.Execute(new FinishBuildingAction(building));
				m_sender.Flush();
				Assert.True(complete.finished && !complete.failed, "the completion was not accepted");
				Assert.True(building.completed);
			}
			return building;
		}

		/// <summary>
		/// An answer of the server that carries an action (a plain tree as the server writes it),
		/// read as ApiRequester reads answers. The session would queue its actions
		/// (OnReceiveResponce) and run them on its next tick (Dispatch); the tick also refreshes
		/// screens that the placeholder scene lacks, so the tests run them as Dispatch does.
		/// </summary>
		void ServerSends(Dictionary<string, object> action)
		{
			var answer = new Dictionary<string, object> { { "actions", new List<object> { action } } };
			var response = (ApiResponse)ObjSerializer.Deserialize(typeof(ApiResponse), new DeserializationRoot(answer));
			foreach (var received in response.actionListModel)
			{
				var buildingAction = received as BuildingAction;
				if (buildingAction != null)
				{
					buildingAction.UpdateVersion(user.buildings);
				}
				user.Execute(received);
			}
			m_sender.Flush();
		}

		void AssertNoErrors()
		{
			Assert.True(m_errors.Count == 0, string.Join("\n", m_errors.Select(x => x.ToString())));
		}

		[Fact]
		public void BuildingPaysThePriceAndPlacesTheBuilding()
		{
			var store = Store(SHOP);
			var price = store.GetPrice(user).coin;
			var coin = user.coin;

			var building = Build(SHOP, 4, 6);

			AssertNoErrors();
			Assert.True(price > 0);
			Assert.Equal(coin - price, user.coin);
			Assert.Contains(building, user.buildings);
			Assert.Equal(SHOP, building.def.id);
			Assert.Equal(4, building.x);
			Assert.Equal(6, building.y);
			Assert.Contains(m_sender.sent, x => x is StartBuildingAction);
		}

		[Fact]
		public void ALaboDeliveryOfCoinAndGoldCountsBoth()
		{
			var building = Build(SHOP, 0, 0);
			var labo = ObjSerializer.Deserialize<BuildingLaboModel>(new DeserializationRoot(new Dictionary<string, object>
			{
				{ "laboId", 1 }, { "buildingId", SHOP }, { "level", 1 }, { "needCoin", 10 }, { "needGold", 5 }, { "needPoint", 0 },
				{ "needItems", new List<object>() }, { "isCompleted", false }, { "deliveredCoin", 0 }, { "deliveredGold", 0 },
				{ "deliveredPoint", 0 }, { "deliveredItems", new List<object>() },
			}));

			// As user.LaboDelivery (DevelopLaboDeliveryActionExtensions) does it.
			user.Execute(new DevelopLaboDeliveryAction(new PriceModel(10, 5, 0), labo, building));
			m_sender.Flush();

			AssertNoErrors();
			Assert.Equal(5, labo.deliveredGold);
			Assert.True(labo.isDeliveried);
		}

		[Fact]
		public void MovingPutsTheBuildingAtTheNewPosition()
		{
			var building = Build(SHOP, 0, 0);

			// As user.Modify (BuildingUpdateActionExtensions) does it.
			var entry = new BuildingUpdateAction.Entry(building, new Vector2(3, 5), false);
			var action = user.Execute(new BuildingUpdateAction(new[] { entry }, PriceModel.Empty));
			m_sender.Flush();

			AssertNoErrors();
			Assert.True(action.finished && !action.failed);
			Assert.Equal(3, building.x);
			Assert.Equal(5, building.y);
		}

		[Fact]
		public void CollectingGivesTheCoinsOfACycle()
		{
			var building = Build(SHOP, 0, 0);
			Assert.True(building.completed, "the shop is not complete");
			var cycle = building.increaseTime;
			Assert.True(cycle > TimeSpan.Zero);

			AdvanceTime(cycle);
			var expected = building.GetCollectableCoins(user);
			Assert.True(expected > 0, "a whole cycle holds no coins");
			var coin = user.coin;

			user.Execute(new CollectAction(building));
			m_sender.Flush();

			AssertNoErrors();
			Assert.Equal(coin + expected, user.coin);
			Assert.Equal(0, building.GetCollectableCoins(user));
		}
	
		[Fact]
		public void SellingFromStorageRemovesTheBuildingAndPaysItsCoin()
		{
			var building = Build(SHOP, 0, 0);
			var param = building.buildingParam;

			var store = user.Execute(new StorageBuildingAddAction(building));
			m_sender.Flush();
			Assert.True(store.finished && !store.failed);
			Assert.DoesNotContain(building, user.buildings);
			Assert.Equal(1, user.storageBuildings.Count(param));

			var stored = user.storageBuildings.First(x => ((IHasBuildingParameter)x).buildingParam == param);
			var coin = user.coin;
			var refund = param.GetCoin();
			Assert.True(refund > 0);

			// As user.Sell (StorageBuildingSellActionExtensions) does it.
			var sell = user.Execute(new StorageBuildingSellAction(stored, 1));
			m_sender.Flush();

			AssertNoErrors();
			Assert.True(sell.finished && !sell.failed);
			Assert.Equal(0, user.storageBuildings.Count(param));
			Assert.Equal(coin + refund, user.coin);
		}

		[Fact]
		public void ARefusedSellGivesBackTheBuildingAndTakesBackItsCoin()
		{
			var building = Build(SHOP, 0, 0);
			var param = building.buildingParam;
			user.Execute(new StorageBuildingAddAction(building));
			m_sender.Flush();
			var stored = user.storageBuildings.First(x => ((IHasBuildingParameter)x).buildingParam == param);
			var coin = user.coin;

			// The server refuses the sell.
			var sell = user.Execute(new StorageBuildingSellAction(stored, 1));
			m_sender.DiscardAll();
			sell.FailSync();

			Assert.True(sell.finished && sell.failed);
			Assert.Equal(1, user.storageBuildings.Count(param));
			Assert.Equal(coin, user.coin);
		}

		[Fact]
		public void RecyclingFromStorageRemovesTheRecycledBuildingAndPaysItsReward()
		{
			var building = Build(SHOP, 0, 0);
			var param = building.buildingParam;
			user.Execute(new StorageBuildingAddAction(building));
			m_sender.Flush();
			var labo = Build(RECYCLE_LABO, 4, 4);
			var recycle = ObjSerializer.Deserialize<RecycleModel>(new DeserializationRoot(new Dictionary<string, object>
			{
				{ "buildingId", SHOP }, { "count", 1 }, { "level", param.level }, { "enable", 1 },
				{ "recycleItems", new List<object> { new Dictionary<string, object> { { "type", "COIN" }, { "value", 50 } } } },
			}));
			var coin = user.coin;

			// As user.Recycle (RecycleLaboRecycleActionExtensions) does it.
			var action = user.Execute(new RecycleLaboRecycleAction(recycle, 1, new List<Reward>(), labo));
			m_sender.Flush();

			AssertNoErrors();
			Assert.True(action.finished && !action.failed);
			Assert.Equal(0, user.storageBuildings.Count(param));
			Assert.Equal(coin + 50, user.coin);
		}

		[Fact]
		public void AProductionFinishesAfterItsTime()
		{
			// A factory stands still while it lacks electricity or water: a power plant and a
			// water tower supply it along a road.
			var factory = Build(FACTORY, 0, 0);
			Build(POWER_PLANT, 2, 0);
			Build(WATER_TOWER, 4, 1);
			for (var x = 0; x < 5; x++)
			{
				Build(ROAD, x, 2);
			}
			Assert.True(factory.hasEnoughResource, "the factory is not supplied");
			var product = Def<BuildingProductItemDef>.Get(PRODUCT_WITHOUT_MATERIALS);
			Assert.Equal(factory.buildingParam, product.building);

			// As user.ProduceStart (StartProductItemActionExtensions) does it.
			var start = user.Execute(new StartProductItemAction(factory, product));
			m_sender.Flush();
			AssertNoErrors();
			Assert.True(start.finished && !start.failed);
			Assert.True(factory.HasProductItem());
			Assert.False(factory.isCollectableProductItem);

			AdvanceTime((TimeSpan)product.time - TimeSpan.FromSeconds(1));
			Assert.False(factory.isCollectableProductItem, "finished before its time");
			AdvanceTime(TimeSpan.FromSeconds(1));
			Assert.False(factory.isCollectableProductItem, "finished without the server's results");

			// The server draws what the production gives and answers with a Product_upgrade
			// action that carries it.
			ServerSends(new Dictionary<string, object>
			{
				{ "action", "Product_upgrade" },
				{ "_h", Guid.NewGuid().ToString("N") },
				{ "sequence", 1 },
				{ "userId", user.id },
				{ "time", ObjSerializer.Serialize(President.TimeProvider.time) },
				{ "hash", factory.hash },
				{ "version", factory.version },
				{ "productItems", new List<object>
					{
						new Dictionary<string, object>
						{
							{ "productItemId", product.id },
							{ "upgradeItems", new List<object>
								{
									new Dictionary<string, object> { { "itemId", product.item.id }, { "count", (int)product.count }, { "rarity", 1 } },
								}
							},
						},
					}
				},
			});
			AssertNoErrors();
			Assert.True(factory.isCollectableProductItem, "not finished after its time");
			var items = user.items.GetCount(product.item);

			// As user.ProduceComplete (FinishProductItemActionExtensions) does it.
			var finish = user.Execute(new FinishProductItemAction(factory));
			m_sender.Flush();

			AssertNoErrors();
			Assert.True(finish.finished && !finish.failed);
			Assert.False(factory.HasProductItem());
			Assert.Equal(items + (int)product.count, user.items.GetCount(product.item));
		}

		[Fact]
		public void AProductDueWithItsResultsFinishesThoughOneQueuedAfterItHasNone()
		{
			var factory = Build(FACTORY, 0, 0);
			var product = Def<BuildingProductItemDef>.Get(PRODUCT_WITHOUT_MATERIALS);
			factory.StartProduct(user, product.Reference);
			// The server's results for it arrive (as Product_upgrade carries them); then a second
			// product is queued, whose results come later.
			var results = new Dictionary<string, object> { { "productItemId", product.id }, { "upgradeItems", new List<object>() } };
			factory.UpdateProduct(new List<ProductUpgradeItemModel> { (ProductUpgradeItemModel)ObjSerializer.Deserialize(typeof(ProductUpgradeItemModel), new DeserializationRoot(results)) });
			factory.StartProduct(user, product.Reference);
			AdvanceTime(product.time);
			Assert.True(factory.productItem.isCompletedItem(factory, 0), "the first product is not finished");
		}
	}
}
