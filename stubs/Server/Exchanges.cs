// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// Item requests between players: a player asks for one of the master data's everyday items
	/// (once a day), each other player may give one of it, from their own items, until five have
	/// given or a day has passed; the item goes to the asker's present box. A giver earns the
	/// item's sale coin in points; a hundred points give an item of the kind the giver gave, in
	/// the present box.
	/// </summary>
	public class Exchanges
	{
		private const int MAX_DONATIONS = 5;
		private const int MAX_POINT = 100;
		private static readonly TimeSpan LASTS = TimeSpan.FromDays(1);

		private readonly UserStore m_users;
		private readonly Friends m_friends;
		private readonly Presents m_presents;
		private long m_lastId;

		public Exchanges(UserStore users, Friends friends, Presents presents)
		{
			m_users = users;
			m_friends = friends;
			m_presents = presents;
		}

		public static bool Open(ExchangeRequest request)
		{
			return request != null && request.donors.Count < MAX_DONATIONS && DateTime.UtcNow < request.createdAt + LASTS;
		}

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			switch (path)
			{
				case "/social/exchange":
					answer.data = Info(user);
					return true;

				case "/social/prepare-request-exchange":
					answer.data = new Dictionary<string, object>
					{
						{ "type", "ITEMS" },
						{ "items", Def<ItemDef>.GetAll().Where(x => x is DefaultItemDef).OrderBy(x => x.id).Select(x => (object)new Dictionary<string, object> { { "itemId", x.id }, { "count", 1 } }).ToList() },
					};
					return true;

				case "/social/request-exchange":
				{
					var item = Def<ItemDef>.SafeGet(Convert.ToInt32(GameServer.Param(parameters, "itemId", 0)));
					if (item == null || !(item is DefaultItemDef) || user.exchangeRequest != null && DateTime.UtcNow < user.exchangeRequest.createdAt + LASTS)
					{
						answer.Fail(1, "no request can be made now");
						return true;
					}
					user.exchangeRequest = new ExchangeRequest { id = ++m_lastId, itemId = item.id, createdAt = DateTime.UtcNow };
					answer.data = Info(user);
					return true;
				}

				case "/social/donate":
				{
					var id = Convert.ToInt64(GameServer.Param(parameters, "id", 0));
					var asker = m_users.all.FirstOrDefault(x => x.exchangeRequest != null && x.exchangeRequest.id == id);
					var request = asker == null ? null : asker.exchangeRequest;
					var held = Trees.List(Trees.User(user), "items").OfType<Dictionary<string, object>>()
						.FirstOrDefault(x => request != null && Convert.ToInt32(x["itemId"]) == request.itemId && Convert.ToInt32(x["count"]) > 0);
					if (asker == user || !Open(request) || request.donors.Contains(user.id) || held == null)
					{
						answer.Fail(1, "this request cannot be given to");
						return true;
					}
					held["count"] = Convert.ToInt32(held["count"]) - 1;
					request.donors.Add(user.id);
					m_presents.Give(asker, "ITEM", request.itemId + ",1", "From " + Trees.User(user)["name"]);
					user.exchangePoints += Def<ItemDef>.Get(request.itemId).saleCoin;
					if (user.exchangePoints >= MAX_POINT)
					{
						m_presents.Give(user, "ITEM", request.itemId + "," + user.exchangePoints / MAX_POINT, "Exchange points");
						user.exchangePoints %= MAX_POINT;
					}
					answer.data = null;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The SocialExchangeInfoModel for viewer: the open requests, the viewer's own first.
		/// </summary>
		private Dictionary<string, object> Info(UserRecord viewer)
		{
			var own = viewer.exchangeRequest;
			return new Dictionary<string, object>
			{
				{ "requests", m_users.all.Where(x => x.city != null && Open(x.exchangeRequest)).OrderBy(x => x != viewer).Select(x => (object)new Dictionary<string, object>
					{
						{ "id", x.exchangeRequest.id },
						{ "userInfo", m_friends.Relation(viewer, x) },
						{ "itemId", x.exchangeRequest.itemId },
						{ "current", x.exchangeRequest.donors.Count },
						{ "max", MAX_DONATIONS },
						{ "count", x == viewer || x.exchangeRequest.donors.Contains(viewer.id) ? 0 : 1 },
						{ "rewardPoint", Def<ItemDef>.Get(x.exchangeRequest.itemId).saleCoin },
						{ "deadline", Trees.Time(x.exchangeRequest.createdAt + LASTS) },
						{ "donateUnit", 1 },
					}).ToList() },
				{ "currentPoint", viewer.exchangePoints },
				{ "maxPoint", MAX_POINT },
				{ "pointReward", new Dictionary<string, object> { { "type", "COIN" }, { "value", MAX_POINT } } },
				{ "nextRequestAt", Trees.Time(own == null ? DateTime.UtcNow : own.createdAt + LASTS) },
				{ "ratioValue", 1 },
			};
		}
	}
}
