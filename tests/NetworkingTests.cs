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
	/// The client's networking (HttpManager, ApiRequester, Credentials, HTTP over WWW) against
	/// the game server stand-in (stubs/Server), started in this process on a free port; the
	/// server setting PRESIDENT_SERVER points the client's Credentials at it. Frames run at the
	/// pace of the wall clock while requests are out.
	/// </summary>
	public class NetworkingTests : IDisposable
	{
		/// <summary>
		/// Main without its start-up (Awake/Start boot the whole game); the requests only need its
		/// player prefs.
		/// </summary>
		public class PrefsOnlyMain : Main
		{
			new void Awake() { }
			new void Start() { }
		}

		readonly GameServer m_server;
		readonly Main m_main;
		readonly string m_prefsFolder;

		public NetworkingTests()
		{
			Engine.Reset();
			Engine.realTime = true;
			m_prefsFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "president-net-" + Guid.NewGuid().ToString("N"))).FullName;
			Engine.playerPrefsPath = m_prefsFolder;

			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var url = "http://" + IPAddress.Loopback + ":" + port;
			Environment.SetEnvironmentVariable(Credentials.SETTING_ENVIRONMENT_VARIABLE, url);

			m_server = new GameServer(url);
			m_server.Start();

			var network = new GameObject("Network");
			network.AddComponent<HTTP>();
			network.AddComponent<ApiRequester>();
			network.AddComponent<Credentials>();
			network.AddComponent<ApiRegionManager>();
			network.AddComponent<MultiPlayManager>();
			// Answers carry the asset folders' versions, which the scene's loaders fetch.
			network.AddComponent<AssetLoader>();
			network.AddComponent<AssetDownloader>();
			m_main = new GameObject("Main").AddComponent<PrefsOnlyMain>();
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
		/// Sends a request and runs frames until its callback ran.
		/// </summary>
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

		LoginModel Login()
		{
			Error error;
			var login = Wait<LoginModel>(cb => HttpManager.I.HttpManagerStart(cb), out error);
			Assert.False(error.hasError, error.ToString());
			return login;
		}

		/// <summary>
		/// Without a token the first login creates a user (UserCreateResponse, token stored) whose
		/// city holds its head office; a building sent with GenSendAction is in the city of the next
		/// login.
		/// </summary>
		[Fact]
		public void ANewUserKeepsTheBuildingItSent()
		{
			var first = Login();
			Assert.IsType<UserCreateResponse>(first);
			Assert.False(string.IsNullOrEmpty(m_main.playerPrefsModel.token));
			Assert.True(first.buildings.Single(x => !x.def.isObject).def.type.isHead);

			var session = first.DeriveSession();
			var store = Def<StoreBuildingDef>.GetAll().First();
			var action = new StartBuildingAction(new PriceModel(), store, 4, 6, false, true);
			action.executingContext = session.self;
			var list = new ActionListModel(action);
			Error error;
			Wait<None>(cb => HttpManager.I.GenSendAction(list, 0).RequestWithRetry(cb), out error);
			Assert.False(error.hasError, error.ToString());

			var second = Login();
			Assert.IsType<SingleLoginModel>(second);
			Assert.Equal(first.self.id, second.self.id);
			var building = second.buildings.Single(x => !x.def.type.isHead && !x.def.isObject);
			Assert.Equal(store.building.id, building.def.id);
			Assert.Equal(new Vector2(4, 6), building.pos);
		}

		/// <summary>
		/// A production started with GenSendAction in a factory the player built: the answer to
		/// the next request carries the server's results as a Product_upgrade action with a
		/// sequence number, holding the product's item and count (the client holds it finished
		/// once its time has passed too).
		/// </summary>
		[Fact]
		public void AProductionSentFinishesWithTheServersResults()
		{
			// The whole shipped master data (other tests load tables of their own).
			Engine.assetFolders["Assets/President/ExternalResources"] = Engine.resourcesPath;
			DefManager.LoadFromExternalResources();
			var first = Login();
			var store = Def<StoreBuildingDef>.GetAll().First(x => x.building.id == 151);
			var build = new StartBuildingAction(new PriceModel(), store, 0, 0, false, true);
			build.executingContext = first.DeriveSession().self;
			Error error;
			Wait<None>(cb => HttpManager.I.GenSendAction(new ActionListModel(build), 0).RequestWithRetry(cb), out error);
			Assert.False(error.hasError, error.ToString());

			var login = Login();
			var factory = login.buildings.Single(x => !x.def.type.isHead && !x.def.isObject);
			var product = Def<BuildingProductItemDef>.Get(2);
			var start = new StartProductItemAction(factory, product);
			start.executingContext = login.DeriveSession().self;

			var received = new List<PresidentAction>();
			ApiRequester.Instance.OnReceiveResponse += response => received.AddRange(response.actionListModel ?? new List<PresidentAction>());
			Wait<None>(cb => HttpManager.I.GenSendAction(new ActionListModel(start), 0).RequestWithRetry(cb), out error);
			Assert.False(error.hasError, error.ToString());
			Wait<NoticeModel>(cb => new President.Models.Apis.PresentCount().Request(cb), out error);
			Assert.False(error.hasError, error.ToString());

			var upgrade = Assert.IsType<UpgradeProductItemAction>(received.Single());
			Assert.True(upgrade.sequenceId > 0);
			var tree = (Dictionary<string, object>)ObjSerializer.Serialize(upgrade);
			Assert.Equal(factory.hash, tree["hash"]);
			var result = (Dictionary<string, object>)((List<object>)tree["productItems"]).Single();
			Assert.Equal(product.id, Convert.ToInt32(result["productItemId"]));
			var item = (Dictionary<string, object>)((List<object>)result["upgradeItems"]).Single();
			Assert.Equal(product.item.id, Convert.ToInt32(item["itemId"]));
			Assert.Equal((int)product.count, Convert.ToInt32(item["count"]));

			// Sent once.
			Wait<NoticeModel>(cb => new President.Models.Apis.PresentCount().Request(cb), out error);
			Assert.Single(received);
		}

		/// <summary>
		/// The asset loader (AssetLoader.MAX_PROCESSING) starts five loads at once; a sixth
		/// request waits in its queue until one ends.
		/// </summary>
		[Fact]
		public void TheAssetLoaderStartsFiveLoadsAtOnce()
		{
			var loads = Enumerable.Range(0, 6).Select(i => AssetLoader.Instance.LoadAsset(AssetLocation.PrefabBundle("Queue", "asset" + i), x => { })).ToList();
			Assert.Equal(5, loads.Count(x => x.isStarted));
		}

		/// <summary>
		/// A request that loads a cached asset at once, ahead of its less urgent request still in
		/// the queue, leaves the asset in memory for the next request.
		/// </summary>
		[Fact]
		public void AnAssetLoadedAtOnceAheadOfItsQueuedRequestServesTheNextRequest()
		{
			var loader = AssetLoader.Instance;
			// Five loads fill the loader, so the less urgent request below stays in its queue.
			for (var i = 0; i < 5; i++) loader.LoadAsset(AssetLocation.PrefabBundle("Queue", "asset" + i), x => { });
			var name = Guid.NewGuid().ToString("N");
			var cachePath = AssetLocation.PrefabBundle("Queue", name).cachePath;
			Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
			using (var zlib = new System.IO.Compression.ZLibStream(File.Create(cachePath), System.IO.Compression.CompressionLevel.Fastest))
			{
				zlib.Write(new byte[] { 1, 2, 3 });
			}

			loader.LoadAsset(AssetLocation.PrefabBundle("Queue", name).ChangePriority(LoadingPriority.LOW), x => { });
			loader.LoadAsset(AssetLocation.PrefabBundle("Queue", name), true, x => { });
			AssetHolder next = null;
			loader.LoadAsset(AssetLocation.PrefabBundle("Queue", name), x => next = x);
			File.Delete(cachePath);
			File.Delete(cachePath + ".cache");
			Assert.NotNull(next);
		}

		/// <summary>
		/// The server refuses every purchase, and the gold it reports stays at nothing.
		/// </summary>
		[Fact]
		public void PurchasesAreRefusedAndGiveNoGold()
		{
			Login();
			Error error;
			var check = Wait<CanPurchaseResult>(cb => HttpManager.I.CanPurchase("gold.set01", Native.GetMarketType(), cb), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.NotEqual(1, check.result);
			Assert.Equal("ERR_GOLD_CHARGE_IS_NOT_ENABLED", check.reason);

			var gold = Wait<int>(cb => new President.Models.Apis.CurrentGold { productId = "gold.set01" }.Request(cb), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.Equal(0, gold);
		}
	}
}
