// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// The gachas of the settings (each running for its days from the start of the current day,
	/// its prizes master-data buildings, in the shop's category group it names, else the
	/// master data's gacha group, its drum's images the GachaImage files it names) and their
	/// draws: one paid with its item takes the item from the player and gives a prize picked at
	/// random into the player's storage, its answer listing the gachas again for a retry; one paid
	/// with gold is refused, as every purchase is. The gold packs on sale are those the settings
	/// name, so that the client's purchase gates run; buying them stays refused.
	/// </summary>
	public class Shop
	{
		private readonly Random m_random = new Random();

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			switch (path)
			{
				case "/gacha/index":
					answer.data = Index();
					return true;

				case "/gacha/draw":
					answer.Fail(1, "ERR_GOLD_CHARGE_IS_NOT_ENABLED");
					return true;

				case "/gacha/draw-price":
				{
					var setting = Settings.List("gachas").FirstOrDefault(x => Convert.ToInt32(x["id"]) == Convert.ToInt32(GameServer.Param(parameters, "gachaId", 0)));
					object price;
					if (setting == null || !setting.TryGetValue("needItem", out price))
					{
						answer.Fail(1, "no such gacha");
						return true;
					}
					var need = (Dictionary<string, object>)price;
					var items = Trees.List(Trees.User(user), "items").OfType<Dictionary<string, object>>();
					var held = items.FirstOrDefault(x => Convert.ToInt32(x["itemId"]) == Convert.ToInt32(need["itemId"]));
					if (held == null || Convert.ToInt32(held["count"]) < Convert.ToInt32(need["count"]))
					{
						answer.Fail(1, "not enough items to draw");
						return true;
					}
					held["count"] = Convert.ToInt32(held["count"]) - Convert.ToInt32(need["count"]);
					var prizes = Prizes(setting);
					var drawn = new List<object>();
					for (var i = 0; i < Convert.ToInt32(setting["num"]); i++)
					{
						var prize = prizes[m_random.Next(prizes.Count)];
						var storages = Trees.List(Trees.User(user), "storages");
						var stored = storages.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["buildingId"]) == prize.id && Convert.ToInt32(x["level"]) == 1);
						if (stored == null)
						{
							stored = new Dictionary<string, object> { { "buildingId", prize.id }, { "level", 1 }, { "count", 0 } };
							storages.Add(stored);
						}
						stored["count"] = Convert.ToInt32(stored["count"]) + 1;
						drawn.Add(Item(setting, prize, i));
					}
					answer.data = new Dictionary<string, object> { { "buildingGachaItem", drawn }, { "isPresent", false }, { "list", Index() } };
					return true;
				}

				case "/purchase/index":
					answer.data = new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "shopList", Settings.List("goldPacks").ToList<object>() } } } };
					return true;
			}
			return false;
		}

		/// <summary>
		/// The GachaListModel of the gachas of the settings: the shop's list, and the list a draw's
		/// answer carries for its retry.
		/// </summary>
		private static Dictionary<string, object> Index()
		{
			return new Dictionary<string, object> { { "gachaMasterList", Settings.List("gachas").Select(x => (object)Gacha(x)).ToList() } };
		}

		private static List<BuildingDef> Prizes(Dictionary<string, object> setting)
		{
			return ((List<object>)setting["buildings"]).Select(x => Def<BuildingDef>.SafeGet(Convert.ToInt32(x))).Where(x => x != null).ToList();
		}

		private static Dictionary<string, object> Item(Dictionary<string, object> setting, BuildingDef building, int order)
		{
			return new Dictionary<string, object>
			{
				{ "gachaId", setting["id"] },
				{ "buildingId", building.id },
				{ "count", 1 },
				{ "rarityType", 0 },
				{ "featuredOrder", order },
			};
		}

		/// <summary>
		/// The GachaModel of a gacha of the settings.
		/// </summary>
		private static Dictionary<string, object> Gacha(Dictionary<string, object> setting)
		{
			var start = DateTime.UtcNow.Date;
			var end = start.AddDays(Convert.ToInt32(setting["days"]));
			var constants = Def<ConstantsDef>.GetAll().FirstOrDefault();
			object needGold, needItem, group;
			var gacha = new Dictionary<string, object>
			{
				{ "id", setting["id"] },
				{ "storeCategoryGroupId", setting.TryGetValue("storeCategoryGroupId", out group) ? group : constants != null ? constants.gachaCategoryGroupId : 13 },
				{ "name", setting["name"] },
				{ "description", setting["description"] },
				{ "needGold", setting.TryGetValue("needGold", out needGold) ? needGold : 0 },
				{ "num", setting["num"] },
				{ "execButtonImg", string.Empty },
				{ "bannerImg", string.Empty },
				{ "startDateTime", Trees.Time(start) },
				{ "endDateTime", Trees.Time(end) },
				{ "gachaItemSets", new List<object>
					{
						new Dictionary<string, object>
						{
							{ "name", setting["name"] },
							{ "id", Convert.ToInt32(setting["id"]) },
							{ "fileName", string.Empty },
							{ "description", setting["description"] },
							{ "items", Prizes(setting).Select((x, i) => (object)Item(setting, x, i)).ToList() },
							{ "startAt", Trees.Time(start) },
							{ "endAt", Trees.Time(end) },
						},
					} },
				{ "gachaAds", ((List<object>)setting["ads"]).Select(x => (object)new Dictionary<string, object> { { "gachaId", setting["id"] }, { "adFileName", x } }).ToList() },
			};
			if (setting.TryGetValue("needItem", out needItem))
			{
				gacha["needItem"] = needItem;
			}
			return gacha;
		}
	}
}
