// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// The laboratories. The develop laboratory: the buildings the settings' "laboratories"
	/// "developBuildings" name (a parameter row, its coin and its time in seconds), each
	/// developed once its coin is delivered and its time has passed, after which the building
	/// goes into the present box and may be developed again. The recycle laboratory: the
	/// buildings in the player's storage that the master data gives items for when taken down
	/// (BuildingDeleteRewardDef), and their recycling, which takes one of them from storage and
	/// gives one of each such item; and the evolution of the items the settings' "evolutions"
	/// name, each for its coin and with its probability (in hundredths) into another item.
	/// </summary>
	public class Labos
	{
		/// <summary>
		/// A player's development of one of the settings' buildings.
		/// </summary>
		private class Development
		{
			public long coin;
			public DateTime startedAt = DateTimeUtil.NotStarted;
			public int count;
		}

		private readonly Presents m_presents;
		private readonly Random m_random = new Random();
		private readonly Dictionary<int, Dictionary<int, Development>> m_developments = new Dictionary<int, Dictionary<int, Development>>();

		public Labos(Presents presents)
		{
			m_presents = presents;
		}

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			var storages = Trees.List(Trees.User(user), "storages").OfType<Dictionary<string, object>>().ToList();
			switch (path)
			{
				case "/develop/get-labo-list":
				{
					// A row for each kind of develop laboratory the city holds (BuildingLaboModel).
					var ids = Ids("develop");
					answer.data = new Dictionary<string, object>
					{
						{ "developLabo", Trees.List(user.city, "buildings").OfType<Dictionary<string, object>>().Where(x => ids.Contains(Convert.ToInt32(x["buildingId"])))
							.GroupBy(x => Convert.ToInt32(x["buildingId"])).Select(x => (object)new Dictionary<string, object>
							{
								{ "laboId", x.Key }, { "buildingId", x.Key }, { "level", x.Max(b => Convert.ToInt32(b["level"])) },
								{ "needCoin", 0 }, { "needGold", 0 }, { "needPoint", 0 }, { "needItems", new List<object>() }, { "isCompleted", false },
								{ "deliveredCoin", 0 }, { "deliveredGold", 0 }, { "deliveredPoint", 0 }, { "deliveredItems", new List<object>() },
							}).ToList() },
					};
					return true;
				}

				case "/develop/get-develop-list":
				{
					var developments = Developments(user);
					answer.data = new Dictionary<string, object>
					{
						{ "developBuildings", Settings.List("developBuildings").Select((x, i) =>
						{
							var development = developments.ContainsKey(i + 1) ? developments[i + 1] : new Development();
							return (object)new Dictionary<string, object>
							{
								{ "developId", i + 1 }, { "buildingParamId", x["buildingParamId"] }, { "level", 1 }, { "count", development.count },
								{ "needCoin", x["needCoin"] }, { "needGold", 0 }, { "needPoint", 0 }, { "needItems", new List<object>() },
								{ "developmentTime", x["developmentTime"] }, { "deliveredCoin", development.coin }, { "deliveredGold", 0 },
								{ "deliveredPoint", 0 }, { "deliveredItems", new List<object>() }, { "developmentAt", Trees.Time(development.startedAt) },
							};
						}).ToList() },
					};
					return true;
				}

				case "/evolution/get-evolution-list":
				{
					// The settings' evolutions of the items the player holds, with how many.
					var items = Trees.List(Trees.User(user), "items").OfType<Dictionary<string, object>>().ToList();
					answer.data = new Dictionary<string, object>
					{
						{ "evolutions", Settings.List("evolutions").Select(x => new { row = x, held = items.FirstOrDefault(i => Convert.ToInt32(i["itemId"]) == Convert.ToInt32(x["itemId"])) })
							.Where(x => x.held != null && Convert.ToInt32(x.held["count"]) > 0).Select(x => (object)new Dictionary<string, object>(x.row) { { "count", x.held["count"] } }).ToList() },
						{ "ratioValue", 1 },
					};
					return true;
				}

				case "/evolution/execute":
				{
					// One of the item and the coin go; as often as the probability says, the evolved
					// item comes.
					var row = Settings.List("evolutions").FirstOrDefault(x => Convert.ToInt32(x["itemId"]) == Convert.ToInt32(GameServer.Param(parameters, "itemId", 0))
						&& Convert.ToInt32(x["evolutionItemId"]) == Convert.ToInt32(GameServer.Param(parameters, "evolutionItemId", 0)));
					var owner = Trees.User(user);
					var held = Trees.List(owner, "items").OfType<Dictionary<string, object>>().FirstOrDefault(x => row != null && Convert.ToInt32(x["itemId"]) == Convert.ToInt32(row["itemId"]));
					if (held == null || Convert.ToInt32(held["count"]) < 1 || Convert.ToInt64(owner["coin"]) < Convert.ToInt64(row["needCoin"]))
					{
						answer.Fail(1, "nothing to evolve");
						return true;
					}
					owner["coin"] = Convert.ToInt64(owner["coin"]) - Convert.ToInt64(row["needCoin"]);
					var succeeded = m_random.Next(100) < Convert.ToInt32(row["probability"]);
					if (succeeded)
					{
						held["count"] = Convert.ToInt32(held["count"]) - 1;
						// The last one gone, the player holds the item no more (as the client's Items.Sub).
						if (Convert.ToInt32(held["count"]) == 0)
						{
							Trees.List(owner, "items").Remove(held);
						}
						Add(owner, Convert.ToInt32(row["evolutionItemId"]));
					}
					answer.data = new Dictionary<string, object> { { "isSucceed", succeeded } };
					return true;
				}

				case "/recycle/get-recycle-list":
					answer.data = new Dictionary<string, object>
					{
						{ "recycles", storages.Where(x => Convert.ToInt32(x["count"]) > 0).Select(x => (object)new Dictionary<string, object>
							{
								{ "buildingId", x["buildingId"] },
								{ "count", x["count"] },
								{ "level", x["level"] },
								{ "enable", Items(Convert.ToInt32(x["buildingId"])).Any() ? 1 : 0 },
								{ "recycleItems", Items(Convert.ToInt32(x["buildingId"])).ToList<object>() },
							}).ToList() },
					};
					return true;

				case "/recycle/execute":
				{
					var buildingId = Convert.ToInt32(GameServer.Param(parameters, "buildingId", 0));
					var stored = storages.FirstOrDefault(x => Convert.ToInt32(x["buildingId"]) == buildingId
						&& Convert.ToInt32(x["level"]) == Convert.ToInt32(GameServer.Param(parameters, "level", 1)) && Convert.ToInt32(x["count"]) > 0);
					var rewards = Items(buildingId).ToList();
					if (stored == null || rewards.Count == 0)
					{
						answer.Fail(1, "nothing to recycle");
						return true;
					}
					stored["count"] = Convert.ToInt32(stored["count"]) - 1;
					foreach (var reward in rewards)
					{
						Add(Trees.User(user), Convert.ToInt32(reward["id"]));
					}
					answer.data = new Dictionary<string, object> { { "items", rewards.ToList<object>() } };
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Applies the develop laboratory's actions of a sent ActionListModel: a delivery of coin
		/// (the coin the client reports having already went down by it), the start once all is
		/// delivered, and the completion once the time has passed (at the times of the actions).
		/// </summary>
		public void Apply(UserRecord user, object data)
		{
			var list = data as Dictionary<string, object>;
			if (list == null || !list.ContainsKey("actions") || !(list["actions"] is List<object>))
			{
				return;
			}
			var rows = Settings.List("developBuildings");
			foreach (var action in Cities.Flatten((List<object>)list["actions"]).OfType<Dictionary<string, object>>())
			{
				var name = action["action"] as string;
				var id = name != null && name.StartsWith("DevelopBuilding_") ? Convert.ToInt32(GameServer.Param(action, "developId", 0)) : 0;
				if (id < 1 || id > rows.Count)
				{
					continue;
				}
				var row = rows[id - 1];
				Development development;
				if (!Developments(user).TryGetValue(id, out development))
				{
					development = Developments(user)[id] = new Development();
				}
				var started = development.startedAt != DateTimeUtil.NotStarted;
				var time = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(action["time"])).UtcDateTime;
				switch (name)
				{
					case "DevelopBuilding_delivery":
						if (!started)
						{
							var price = action["delivery"] as Dictionary<string, object>;
							development.coin = Math.Min(Convert.ToInt64(row["needCoin"]), development.coin + Convert.ToInt64(GameServer.Param(price, "coin", 0)));
						}
						break;
					case "DevelopBuilding_start":
						if (!started && development.coin >= Convert.ToInt64(row["needCoin"]))
						{
							development.startedAt = time;
						}
						break;
					case "DevelopBuilding_complete":
						if (started && time >= development.startedAt.AddSeconds(Convert.ToDouble(row["developmentTime"])))
						{
							m_presents.Give(user, "BUILDING", row["buildingParamId"] + ",1", "Developed");
							development.coin = 0;
							development.startedAt = DateTimeUtil.NotStarted;
							development.count++;
						}
						break;
				}
			}
		}

		private Dictionary<int, Development> Developments(UserRecord user)
		{
			Dictionary<int, Development> developments;
			if (!m_developments.TryGetValue(user.id, out developments))
			{
				developments = m_developments[user.id] = new Dictionary<int, Development>();
			}
			return developments;
		}

		/// <summary>
		/// The buildings the settings' "laboratories" name under kind.
		/// </summary>
		public static List<int> Ids(string kind)
		{
			object labs, ids;
			if (!Settings.all.TryGetValue("laboratories", out labs) || !((Dictionary<string, object>)labs).TryGetValue(kind, out ids))
			{
				return new List<int>();
			}
			return ((List<object>)ids).Select(Convert.ToInt32).ToList();
		}

		/// <summary>
		/// One more of the item in the user's items.
		/// </summary>
		private static void Add(Dictionary<string, object> owner, int itemId)
		{
			var items = Trees.List(owner, "items");
			var held = items.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["itemId"]) == itemId);
			if (held == null)
			{
				held = new Dictionary<string, object> { { "itemId", itemId }, { "count", 0 } };
				items.Add(held);
			}
			held["count"] = Convert.ToInt32(held["count"]) + 1;
		}

		/// <summary>
		/// The item rewards (ItemReward trees) the master data gives for taking the building down.
		/// </summary>
		private static IEnumerable<Dictionary<string, object>> Items(int buildingId)
		{
			return Def<BuildingDeleteRewardDef>.GetAll().Where(x => x.building != null && x.building.id == buildingId)
				.Select(x => (Dictionary<string, object>)ObjSerializer.Serialize(x.reward))
				.Where(x => (x["type"] as string) == "ITEM");
		}
	}
}
