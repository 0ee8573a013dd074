// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// Shipping orders of a player's building: three at a time, the building's n-th asking
	/// 1 + (n + 1) % 3 of the master data's everyday items in turn (the first two woods) and paying
	/// twice their sale coin. An order shipped or cancelled gives way to a new one after a wait,
	/// which tickets end; gold pays for nothing.
	/// </summary>
	public class Shippings
	{
		private const int ORDERS = 3;
		private static readonly TimeSpan WAIT = TimeSpan.FromMinutes(10);
		private readonly Dictionary<string, int> m_made = new Dictionary<string, int>();

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			if (!path.StartsWith("/user-building-shipping-containers/"))
			{
				return false;
			}
			var hash = GameServer.Param(parameters, "hash", string.Empty);
			if (!Trees.List(user.city, "buildings").OfType<Dictionary<string, object>>().Any(x => (x["hash"] as string) == hash))
			{
				answer.Fail(1, "no such building");
				return true;
			}
			List<Dictionary<string, object>> orders;
			if (!user.shippings.TryGetValue(hash, out orders))
			{
				orders = Enumerable.Range(0, ORDERS).Select(x => Order(hash, DateTime.UtcNow)).ToList();
				user.shippings[hash] = orders;
			}
			if (path == "/user-building-shipping-containers/show")
			{
				answer.data = orders.ToList<object>();
				return true;
			}

			var index = orders.FindIndex(x => (x["hash"] as string) == GameServer.Param(parameters, "shippingHash", null));
			if (index < 0 || path.EndsWith("-with-gold"))
			{
				answer.Fail(1, index < 0 ? "no such order" : "not enough gold");
				return true;
			}
			var items = Trees.List(Trees.User(user), "items").OfType<Dictionary<string, object>>().ToList();
			switch (path)
			{
				case "/user-building-shipping-containers/complete":
					// The items go with the order.
					foreach (Dictionary<string, object> wanted in (List<object>)orders[index]["items"])
					{
						var held = items.FirstOrDefault(x => Convert.ToInt32(x["itemId"]) == Convert.ToInt32(wanted["itemId"]));
						if (held == null || Convert.ToInt32(held["count"]) < Convert.ToInt32(wanted["count"]))
						{
							answer.Fail(1, "not enough items to ship");
							return true;
						}
					}
					foreach (Dictionary<string, object> wanted in (List<object>)orders[index]["items"])
					{
						var held = items.First(x => Convert.ToInt32(x["itemId"]) == Convert.ToInt32(wanted["itemId"]));
						held["count"] = Convert.ToInt32(held["count"]) - Convert.ToInt32(wanted["count"]);
					}
					orders[index] = Order(hash, DateTime.UtcNow + WAIT);
					break;

				case "/user-building-shipping-containers/cancel":
					orders[index] = Order(hash, DateTime.UtcNow + WAIT);
					break;

				case "/user-building-shipping-containers/update-with-ticket":
					// Tickets end the wait.
					foreach (var ticket in ((parameters.ContainsKey("items") ? parameters["items"] : null) as List<object> ?? new List<object>()).OfType<Dictionary<string, object>>())
					{
						var held = items.FirstOrDefault(x => Convert.ToInt32(x["itemId"]) == Convert.ToInt32(ticket["itemId"]));
						if (held == null || Convert.ToInt32(held["count"]) < Convert.ToInt32(ticket["count"]))
						{
							answer.Fail(1, "not enough tickets");
							return true;
						}
						held["count"] = Convert.ToInt32(held["count"]) - Convert.ToInt32(ticket["count"]);
					}
					orders[index]["startedAt"] = Trees.Time(DateTime.UtcNow);
					break;

				default:
					return false;
			}
			answer.data = orders[index];
			return true;
		}

		/// <summary>
		/// The building's next order (ShippingModel), open from startedAt.
		/// </summary>
		private Dictionary<string, object> Order(string building, DateTime startedAt)
		{
			var items = Def<ItemDef>.GetAll().OfType<DefaultItemDef>().OrderBy(x => x.id).ToList();
			var mobs = Def<MobDef>.GetAll().Where(x => x.type == MobType.HUMAN).OrderBy(x => x.id).ToList();
			int n;
			m_made.TryGetValue(building, out n);
			m_made[building] = n + 1;
			var item = items[n % items.Count];
			var count = 1 + (n + 1) % 3;
			return new Dictionary<string, object>
			{
				{ "hash", Guid.NewGuid().ToString("N") },
				{ "version", 0 },
				{ "mobId", mobs.Count > 0 ? (object)mobs[n % mobs.Count].id : null },
				{ "description", string.Empty },
				{ "items", new List<object> { new Dictionary<string, object> { { "itemId", item.id }, { "count", count } } } },
				{ "rewards", new List<object> { new Dictionary<string, object> { { "type", "COIN" }, { "value", 2 * item.saleCoin * count } } } },
				{ "startedAt", Trees.Time(startedAt) },
				{ "isDaily", false },
			};
		}
	}
}
