// The stand-in for the game's server: a plain HTTP server on the address of the server setting,
// answering the paths the client's Api classes post to, for players it keeps in memory. It grants
// nothing the player did not earn: purchases are refused, no gold is given, and no birthday,
// parental, spending or key check is passed for the client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using MiniJSON;
using President.Models;
using President.Networking;

namespace President.Server
{
	/// <summary>
	/// Requests are POSTs of http://host:port/&lt;region&gt;.&lt;apiHost&gt;&lt;path&gt; (see the client's
	/// Credentials) with a JSON object of the Api's post parameters; the player is the one whose
	/// token is in the X-BRAROVIK-PRESIDENT-TOKEN header. Every answer is the client's ApiResponse
	/// envelope: {"data": ..., "time": ..., "error": ...}, and, in an answer to a logged-in player
	/// (other than the login itself, before which the client has no session to run them), the
	/// actions the server has for the player under "actions". Paths with their own handling are
	/// listed in Route; any other path of a client Api gets the blank answer of its response type
	/// (BlankAnswers).
	/// </summary>
	public class GameServer
	{
		private readonly HttpListener m_listener = new HttpListener();
		private readonly UserStore m_users = new UserStore();
		private readonly Channel m_channel = new Channel();
		private readonly Dictionary<string, Type> m_responseTypes = new Dictionary<string, Type>();
		private readonly Cities m_cities = new Cities();
		private readonly AssetFiles m_assets = new AssetFiles();
		private readonly Friends m_friends;
		private readonly Battles m_battles;
		private readonly Presents m_presents;
		private readonly LoginExtras m_extras;
		private readonly Shop m_shop = new Shop();
		private readonly Accounts m_accounts;
		private readonly Rankings m_rankings;
		private readonly Exchanges m_exchanges;
		private readonly Hunts m_hunts = new Hunts();
		private readonly Shippings m_shippings = new Shippings();
		private readonly Labos m_labos;

		private const int LAYOUT_BATCH = 20;

		public GameServer(string baseUrl = null)
		{
			this.baseUrl = (baseUrl ?? Credentials.ReadServerSetting()).TrimEnd('/');
			m_extras = new LoginExtras(m_users);
			m_friends = new Friends(m_users, m_channel, m_extras);
			m_battles = new Battles(m_users, m_channel, m_cities);
			m_presents = new Presents(m_users);
			m_accounts = new Accounts(m_users);
			m_rankings = new Rankings(m_users, m_presents);
			m_exchanges = new Exchanges(m_users, m_friends, m_presents);
			m_labos = new Labos(m_presents);
			foreach (var type in typeof(Api).Assembly.GetTypes())
			{
				var entry = type.GetCustomAttribute<EntryPointAttribute>(true);
				if (entry == null || type.IsAbstract || !typeof(Api).IsAssignableFrom(type))
				{
					continue;
				}
				if (!m_responseTypes.ContainsKey(entry.prefixedPartialUrl))
				{
					m_responseTypes[entry.prefixedPartialUrl] = ResponseType(type);
				}
			}
		}

		public string baseUrl { get; private set; }

		public UserStore users
		{
			get { return m_users; }
		}

		public void Start()
		{
			m_cities.LoadMasterData();
			m_listener.Prefixes.Add(baseUrl + "/");
			m_listener.Start();
			Task.Run(Listen);
		}

		public void Stop()
		{
			m_channel.Close();
			// Close stops the listener too; a Stop before it would make Close bind the port once more.
			m_listener.Close();
		}

		private async Task Listen()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await m_listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				var _ = Task.Run(() => Handle(context));
			}
		}

		private static Type ResponseType(Type api)
		{
			for (var t = api; t != null; t = t.BaseType)
			{
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Api<>))
				{
					return t.GetGenericArguments()[0];
				}
			}
			return typeof(None);
		}

		/// <summary>
		/// What a handler answers: data, or an error; headers to add.
		/// </summary>
		public class Answer
		{
			public object data;
			public Dictionary<string, object> error;
			public readonly Dictionary<string, string> headers = new Dictionary<string, string>();

			public void Fail(int id, string message, ErrorType type = ErrorType.NORMAL)
			{
				error = new Dictionary<string, object> { { "id", id }, { "message", message }, { "type", type.ToString() } };
			}
		}

		private async Task Handle(HttpListenerContext context)
		{
			try
			{
				if (await m_assets.TryServe(context))
				{
					return;
				}
				var path = context.Request.Url.AbsolutePath;
				if (path == Channel.PATH && context.Request.IsWebSocketRequest)
				{
					await m_channel.Accept(context);
					return;
				}

				// "/near.api/users/login": the region and host, then the API path.
				var slash = path.IndexOf('/', 1);
				if (slash < 0 || path.IndexOf('.', 1, slash - 1) < 0)
				{
					context.Response.StatusCode = 404;
					context.Response.Close();
					return;
				}
				var region = path.Substring(1, path.IndexOf('.', 1) - 1);
				var apiPath = path.Substring(slash);

				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
				if (apiPath == "/serial")
				{
					// The serial code page the settings' web view opens: a form, and its answer.
					string page;
					lock (m_users)
					{
						page = m_presents.SerialPage(m_users.ByToken(context.Request.Headers[ApiRequester.HEADER_TOKEN]), WebUtility.UrlDecode(body.StartsWith("code=") ? body.Substring(5) : string.Empty));
					}
					var html = Encoding.UTF8.GetBytes(page);
					context.Response.ContentType = "text/html; charset=utf-8";
					await context.Response.OutputStream.WriteAsync(html, 0, html.Length);
					context.Response.Close();
					return;
				}
				var parameters = (string.IsNullOrEmpty(body) ? null : Json.Deserialize(body) as Dictionary<string, object>) ?? new Dictionary<string, object>();

				var answer = new Answer();
				List<object> actions = null;
				lock (m_users)
				{
					var token = context.Request.Headers[ApiRequester.HEADER_TOKEN];
					Route(apiPath, region, parameters, token, m_users.ByToken(token), answer);
					var user = m_users.ByToken(token);
					if (user != null && apiPath != "/users/login" && apiPath != "/users/create")
					{
						actions = m_cities.FinishedProductions(user);
						actions.AddRange(m_hunts.Due(user));
					}
				}

				var envelope = new Dictionary<string, object>();
				if (actions != null && actions.Count > 0)
				{
					envelope["actions"] = actions;
				}
				envelope[ApiResponse.DATA_KEY] = answer.data;
				envelope["time"] = ObjSerializer.Serialize(DateTime.UtcNow);
				envelope["assets"] = m_assets.Versions();
				if (answer.error != null)
				{
					envelope["error"] = answer.error;
				}
				var bytes = Encoding.UTF8.GetBytes(Json.Serialize(envelope));
				foreach (var header in answer.headers)
				{
					context.Response.AddHeader(header.Key, header.Value);
				}
				context.Response.ContentType = "application/json";
				context.Response.ContentLength64 = bytes.Length;
				await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("game server stand-in: " + e);
				try
				{
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		private void Route(string path, string region, Dictionary<string, object> parameters, string token, UserRecord user, Answer answer)
		{
			switch (path)
			{
				case "/regions/index":
					// Every API is served by the region the player is in.
					answer.data = new Dictionary<string, object> { { "region", region }, { "apis", new List<object>() }, { "serviceEnd", Settings.Flag("serviceEnd") } };
					return;

				case "/users/create":
					user = m_users.Create(parameters.ContainsKey("deviceId") ? parameters["deviceId"] as string : null);
					user.city = m_cities.NewCity(user);
					user.loginCount = 1;
					answer.data = m_cities.LoginAnswer(user, true);
					m_extras.Fill(user, (Dictionary<string, object>)answer.data);
					answer.headers[ApiRequester.HEADER_TOKEN] = user.token;
					answer.headers[ApiRequester.HEADER_REGION] = user.region;
					answer.headers[ApiRequester.HEADER_DBNO] = user.dbno;
					answer.headers["Set-Cookie"] = CookieManager.getPtCookieName() + "=" + Guid.NewGuid().ToString("N") + "; Path=/";
					return;
			}

			if (user == null && path == "/users/login" && token != null)
			{
				// A token from before this server started: the player is kept again from here,
				// with a new city.
				user = m_users.Adopt(token);
				user.city = m_cities.NewCity(user);
			}

			if (m_accounts.RouteWithoutUser(path, parameters, answer))
			{
				// An account's login, from whichever device.
				return;
			}

			if (user == null)
			{
				if (m_responseTypes.ContainsKey(path) && path != "/users/login")
				{
					// Paths asked before logging in (asset version, account login) get their
					// plain answer.
					answer.data = BlankAnswers.For(m_responseTypes[path]);
				}
				else
				{
					answer.Fail(1, "unknown account");
				}
				return;
			}

			switch (path)
			{
				case "/users/login":
					user.loginCount++;
					if (user.lastLoginDay != DateTime.UtcNow.Date)
					{
						// A day the player plays on.
						user.lastLoginDay = DateTime.UtcNow.Date;
						user.city["totalPlayDayCount"] = Convert.ToInt32(user.city["totalPlayDayCount"]) + 1;
					}
					answer.data = m_cities.LoginAnswer(user, false);
					m_extras.Fill(user, (Dictionary<string, object>)answer.data);
					answer.headers[ApiRequester.HEADER_REGION] = user.region;
					answer.headers[ApiRequester.HEADER_DBNO] = user.dbno;
					answer.headers["Set-Cookie"] = CookieManager.getPtCookieName() + "=" + Guid.NewGuid().ToString("N") + "; Path=/";
					return;

				case "/user-actions/send":
				{
					var data = parameters.ContainsKey("data") ? parameters["data"] : null;
					var multiAreaId = Convert.ToInt32(Param(parameters, "multiAreaId", 0));
					if (multiAreaId == 0 && m_cities.PaysLackingGold(user, data))
					{
						// Actions paid with gold the player lacks (a gold boost) are refused, as any
						// purchase: the client reboots to the city the server holds.
						answer.Fail(1, "not enough gold", ErrorType.CRITICAL);
						return;
					}
					if (multiAreaId == 0)
					{
						// Actions of a battle change the battle, not the player's city.
						m_cities.Apply(user, data, m_presents);
						m_labos.Apply(user, data);
						m_extras.Apply(user, data);
					}
					Relay(user, data as Dictionary<string, object>, multiAreaId);
					answer.data = null;
					return;
				}

				case "/purchase/can-purchase":
					// Charging is not enabled for anyone on this server.
					answer.data = new Dictionary<string, object>
					{
						{ "productId", parameters.ContainsKey("productId") ? parameters["productId"] : null },
						{ "result", 0 },
						{ "reason", "ERR_GOLD_CHARGE_IS_NOT_ENABLED" },
					};
					return;

				case "/purchase/current-gold":
					answer.data = m_cities.Gold(user);
					return;

				case "/users/rename":
				{
					// The name is kept for the next login. A name left empty or longer than the
					// client's keyboard takes (10 characters, RenameManager) is refused.
					var name = Param(parameters, "name", string.Empty).Trim();
					if (name.Length == 0 || name.Length > 10)
					{
						answer.Fail(1, "the name must be 1 to 10 characters");
						return;
					}
					var userTree = (Dictionary<string, object>)user.city["user"];
					userTree["name"] = name;
					answer.data = new Dictionary<string, object> { { "changeNameFreeCount", userTree["changeNameFreeCount"] }, { "changeNameGold", userTree["changeNameGold"] } };
					return;
				}

				case "/surprise/create":
					// The gold mine a tutorial step asks for, lasting its timer.
					answer.data = m_extras.GoldMine(Convert.ToInt32(Trees.User(user)["levelId"]), Convert.ToInt32(Param(parameters, "timer", 60)));
					return;

				case "/user-share/default":
				{
					// The share reward is the player's once a day: the day's first share puts it
					// into the present box.
					var share = m_extras.ShareReward(user);
					if ((bool)share["canReceive"])
					{
						foreach (Dictionary<string, object> reward in (List<object>)share["reward"])
						{
							m_presents.Give(user, (string)reward["type"], Convert.ToString(reward["value"]), "Share");
						}
					}
					user.lastShareDate = (string)share["lastSwitchDate"];
					answer.data = new Dictionary<string, object> { { "shareReward", m_extras.ShareReward(user) } };
					return;
				}

				case "/users/move-area":
				case "/users/create-area":
				{
					var moved = m_cities.MoveArea(user, Convert.ToInt32(Param(parameters, "areaId", 0)), Convert.ToString(Param(parameters, "buildingHash", null)));
					answer.data = path == "/users/move-area"
						? new Dictionary<string, object> { { "success", moved ? 1 : 0 }, { "reason", moved ? string.Empty : "the area cannot be entered" } }
						: new Dictionary<string, object> { { "user", Trees.User(user) } };
					if (!moved)
					{
						answer.Fail(1, "the area cannot be entered");
					}
					return;
				}

				case "/users/add-building-storage-capacity":
				case "/users/add-item-storage-capacity":
				{
					// A storage grows by its step for its price in gold, which must be in the
					// player's hands.
					var kind = path.Contains("building") ? "building" : "item";
					var capacity = (Dictionary<string, object>)Trees.User(user)["capacity"];
					var gold = Convert.ToInt32(Param(parameters, "gold", 0));
					if (gold <= 0 || gold != Convert.ToInt32(capacity[kind + "Cost"]) || m_cities.Gold(user) < gold
						|| Convert.ToInt32(capacity[kind]) + Convert.ToInt32(capacity[kind + "Extend"]) > Convert.ToInt32(capacity[kind + "Max"]))
					{
						answer.Fail(1, "not enough gold");
						return;
					}
					Trees.User(user)["gold"] = m_cities.Gold(user) - gold;
					capacity[kind] = Convert.ToInt32(capacity[kind]) + Convert.ToInt32(capacity[kind + "Extend"]);
					answer.data = new Dictionary<string, object> { { "capacity", capacity } };
					return;
				}

				case "/mining/gold":
					// Mining paid with gold: gold is not sold here.
					answer.Fail(1, "not enough gold");
					return;

				case "/layouts/start":
					// The new layout comes in batches of this many buildings, one after the other.
					answer.data = new Dictionary<string, object> { { "sendCount", LAYOUT_BATCH }, { "delayTime", 0 } };
					return;

				case "/layouts/update":
					// The buildings of the batch take their places in the layout sent.
					m_cities.Lay(user, parameters.ContainsKey("buildings") ? parameters["buildings"] as List<object> : null, parameters.ContainsKey("people") ? parameters["people"] : null);
					answer.data = new Dictionary<string, object> { { "command", 0 } };
					return;

				case "/users/set-comment":
					user.comment = Param(parameters, "comment", string.Empty);
					Trees.User(user)["comment"] = user.comment;
					answer.data = new Dictionary<string, object>();
					return;

				case "/decks/cost-limit":
				{
					// The cost a deck may hold, as the operator sets it; a player of one area has no
					// buildings in the others.
					var limit = (Dictionary<string, object>)BlankAnswers.For(m_responseTypes[path]);
					limit["deckCostLimit"] = Settings.all["deckCostLimit"];
					answer.data = limit;
					return;
				}

				case "/social/bind":
				{
					var target = Convert.ToInt32(Param(parameters, "targetUserId", user.id));
					answer.data = ChannelSetting(user, Friends.SocialRoom(target), m_friends.Visitors(user, target));
					return;
				}

				case "/multi-plays/bind":
					answer.data = ChannelSetting(user, "multi:" + Param(parameters, "multiAreaId", 0), null);
					return;

				case "/user-matchings/bind":
					answer.data = ChannelSetting(user, "matchmake", null);
					return;
			}

			if (m_friends.Route(path, parameters, user, answer) || m_battles.Route(path, parameters, user, answer) || m_presents.Route(path, parameters, user, answer)
				|| m_shop.Route(path, parameters, user, answer) || m_accounts.Route(path, parameters, user, answer)
				|| m_rankings.Route(path, parameters, user, answer) || m_exchanges.Route(path, parameters, user, answer)
				|| m_hunts.Route(path, parameters, user, answer) || m_shippings.Route(path, parameters, user, answer)
				|| m_labos.Route(path, parameters, user, answer))
			{
				return;
			}

			Type responseType;
			if (m_responseTypes.TryGetValue(path, out responseType))
			{
				answer.data = BlankAnswers.For(responseType);
			}
			else
			{
				answer.Fail(1, "unknown path " + path);
			}
		}

		/// <summary>
		/// Actions sent in a battle area, or in a city (the owner's, such as a thank-you to a
		/// visitor, or a visitor's help), go to the players in its room (the sender too, whose
		/// copy ends its wait) as an ActionMsg, outside the sequence of the server's own actions.
		/// </summary>
		private void Relay(UserRecord user, Dictionary<string, object> list, int multiAreaId)
		{
			object status, actions;
			if (list == null || !list.TryGetValue("actions", out actions) || !list.TryGetValue("status", out status))
			{
				return;
			}
			var owner = Convert.ToInt32(((Dictionary<string, object>)status)["ownerUserId"]);
			var room = multiAreaId != 0 ? "multi:" + multiAreaId : Friends.SocialRoom(owner);
			var relayed = ((List<object>)actions).OfType<Dictionary<string, object>>().Select(x => (object)new Dictionary<string, object>(x) { ["sequence"] = 0 }).ToList();
			m_channel.Send(room, new Dictionary<string, object> { { "c", (int)MsgType.ACTION }, { "am", relayed } });
		}

		public static string Param(Dictionary<string, object> parameters, string name, object fallback)
		{
			object value;
			return Convert.ToString(parameters.TryGetValue(name, out value) && value != null ? value : fallback);
		}

		/// <summary>
		/// Where and with which token to open the channel for room.
		/// </summary>
		private Dictionary<string, object> ChannelSetting(UserRecord user, string room, List<object> visitors)
		{
			var socket = new UriBuilder(baseUrl) { Scheme = "ws", Path = Channel.PATH }.Uri.ToString();
			var setting = new Dictionary<string, object>
			{
				{ "urls", new List<object> { socket } },
				{ "token", m_channel.Issue(user.id, room) },
			};
			if (visitors != null)
			{
				setting["visitors"] = visitors;
			}
			return setting;
		}
	}
}
