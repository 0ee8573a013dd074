using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using President.App;
using President.Models;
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
		/// A second player finds the first among the recommended users, follows them (the first
		/// then lists the second as a follower) and visits their city, whose owner and head office
		/// the visit's login holds.
		/// </summary>
		[Fact]
		public void APlayerIsRecommendedFollowedAndVisited()
		{
			var first = NewPlayer();
			var second = NewPlayer();
			var recommended = Wait<UserMinListModel>(cb => UserMinListModel.SearchRecomend(cb));
			var other = recommended.users.Single();
			Assert.Equal(first.self.id, other.id);
			Assert.False(other.follow);

			var friends = Wait<FriendUserModel>(cb => HttpManager.I.Follow(other.id, cb));
			Assert.Equal(first.self.id, friends.follows.Single().id);
			Assert.Empty(Wait<UserMinListModel>(cb => UserMinListModel.SearchRecomend(cb)).users);

			Error error;
			var visit = Wait<FriendLoginModel>(cb => HttpManager.I.ShowUser(cb, other.id), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.Equal(first.self.id, visit.self.id);
			Assert.True(visit.isFollowed);
			Assert.True(visit.buildings.Single().def.type.isHead);

			// The first player's friend page shows the follower.
			m_main.playerPrefsModel.token = m_server.users.ById(first.self.id).token;
			var page = Wait<FriendUserModel>(cb => FriendUserModel.Load(cb));
			Assert.Equal(second.self.id, page.followers.Single().id);
			Assert.True(page.followers.Single().follower);
		}

		/// <summary>
		/// A player is found by the invite code its settings show; a code nobody has is refused.
		/// </summary>
		[Fact]
		public void APlayerIsFoundByInviteCode()
		{
			var first = (SingleLoginModel)NewPlayer();
			NewPlayer();
			Error error;
			var found = Wait<UserMinListModel>(cb => UserMinListModel.SearchFromCode(first.setting.inviteCode, cb), out error);
			Assert.False(error.hasError, error.ToString());
			Assert.Equal(first.self.id, found.users.Single().id);

			Wait<UserMinListModel>(cb => UserMinListModel.SearchFromCode("000-000-000", cb), out error);
			Assert.True(error.hasError);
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
	}
}
