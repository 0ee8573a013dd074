// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Defs;

namespace President.Server
{
	/// <summary>
	/// Hunts: once a player has played the tutorial scene that opens them (visiting a friend's
	/// town), a hunt for the master data's first animal runs in one of the player's buildings, sent
	/// as a Hunt_sync action in the next answer; the next comes when it has expired. The hunt a
	/// tutorial step asks for (/hunt/create) is answered the same way. A mob's opened message (the
	/// hunt's among them) is rewarded with what the master data give that message, which the
	/// player keeps.
	/// </summary>
	public class Hunts
	{
		private const string UNLOCKING_SCENE = "TUTORIAL_FRIEND_TOWN_INSTRUCTION";
		private static readonly TimeSpan LASTS = TimeSpan.FromHours(1);
		private int m_lastHuntId;

		public bool Route(string path, Dictionary<string, object> parameters, UserRecord user, GameServer.Answer answer)
		{
			if (path == "/mob-messages/reward")
			{
				var id = Convert.ToInt32(parameters["messageId"]);
				var message = Def<MobDef>.GetAll().Where(x => x.mobMessages != null).SelectMany(x => x.mobMessages).FirstOrDefault(x => x.id == id);
				if (message == null)
				{
					answer.Fail(1, "no such message");
					return true;
				}
				Cities.Pay(user, message.rewards ?? new List<Reward>());
				answer.data = new Dictionary<string, object> { { "reward", BlankAnswers.Serialize(message.rewards ?? new List<Reward>()) }, { "events", new List<object>() } };
				return true;
			}
			if (path != "/hunt/create")
			{
				return false;
			}
			var hunt = Hunt(user);
			if (hunt == null)
			{
				answer.Fail(1, "no animal to hunt");
				return true;
			}
			user.huntUntil = DateTime.UtcNow + LASTS;
			answer.data = hunt;
			return true;
		}

		/// <summary>
		/// The Hunt_sync action due to the player, if any.
		/// </summary>
		public List<object> Due(UserRecord record)
		{
			var actions = new List<object>();
			var scene = Def<SceneDef>.GetAll().FirstOrDefault(x => x.name == UNLOCKING_SCENE);
			if (scene == null || record.huntUntil > DateTime.UtcNow || Trees.List(record.city, "scenes").Any(x => Convert.ToInt32(x) == scene.id))
			{
				return actions;
			}
			var hunt = Hunt(record);
			if (hunt == null)
			{
				return actions;
			}
			record.huntUntil = DateTime.UtcNow + LASTS;
			var sync = (Dictionary<string, object>)BlankAnswers.Serialize(new HuntSyncAction());
			sync["userId"] = record.id;
			sync["time"] = Trees.Time(DateTime.UtcNow);
			sync["userHuntId"] = hunt["id"];
			sync["toUserId"] = record.id;
			sync["hunt"] = hunt;
			sync["sequence"] = ++record.sequence;
			actions.Add(sync);
			return actions;
		}

		/// <summary>
		/// A HuntingModel: the first animal of the master data in the player's newest building that
		/// is not the head office (the head office when there is none), a hundred catches in an
		/// hour, coin by the player's level for each tap.
		/// </summary>
		private Dictionary<string, object> Hunt(UserRecord record)
		{
			var mob = Def<MobDef>.GetAll().OrderBy(x => x.id).FirstOrDefault(x => x.type == MobType.ANIMAL);
			var buildings = Trees.List(record.city, "buildings").OfType<Dictionary<string, object>>().ToList();
			var building = buildings.LastOrDefault(x => !Def<BuildingDef>.Get(Convert.ToInt32(x["buildingId"])).type.isHead) ?? buildings.FirstOrDefault();
			if (mob == null || building == null)
			{
				return null;
			}
			return new Dictionary<string, object>
			{
				{ "id", ++m_lastHuntId },
				{ "hash", building["hash"] },
				{ "mobId", mob.id },
				{ "maxCount", 100 },
				{ "totalCount", 0 },
				{ "startAt", Trees.Time(DateTime.UtcNow) },
				{ "duration", (int)LASTS.TotalSeconds },
				{ "tapRewards", new List<object> { new Dictionary<string, object> { { "type", "COIN" }, { "value", Convert.ToInt32(Trees.User(record)["levelId"]) } } } },
				{ "fileName", mob.fileName },
			};
		}
	}
}
