// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// The recycle laboratory: the buildings in the player's storage that the master data gives
	/// items for when taken down (BuildingDeleteRewardDef), and their recycling, which takes one of
	/// them from storage and gives one of each such item.
	/// </summary>
	public class Labos
	{
		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			var storages = Trees.List(Trees.User(user), "storages").OfType<Dictionary<string, object>>().ToList();
			switch (path)
			{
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
					var items = Trees.List(Trees.User(user), "items");
					foreach (var reward in rewards)
					{
						var held = items.OfType<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["itemId"]) == Convert.ToInt32(reward["id"]));
						if (held == null)
						{
							held = new Dictionary<string, object> { { "itemId", reward["id"] }, { "count", 0 } };
							items.Add(held);
						}
						held["count"] = Convert.ToInt32(held["count"]) + 1;
					}
					answer.data = new Dictionary<string, object> { { "items", rewards.ToList<object>() } };
					return true;
				}
			}
			return false;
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
