// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Server
{
	/// <summary>
	/// Reading the plain trees of a kept city (the login answer as ObjSerializer writes it).
	/// </summary>
	public static class Trees
	{
		public static Dictionary<string, object> User(UserRecord record)
		{
			return (Dictionary<string, object>)record.city["user"];
		}

		public static List<object> List(Dictionary<string, object> tree, string key)
		{
			return (List<object>)tree[key];
		}

		public static object Time(DateTime time)
		{
			return ObjSerializer.Serialize(time);
		}

		/// <summary>
		/// The people of all the player's areas.
		/// </summary>
		public static long People(UserRecord record)
		{
			return List(record.city, "areas").OfType<Dictionary<string, object>>().Sum(x => Convert.ToInt64(x["people"]));
		}

		/// <summary>
		/// The player's place (from 1) among the kept players by people, ties by id.
		/// </summary>
		public static int PeopleRank(UserStore users, UserRecord record)
		{
			return users.all.Where(x => x.city != null).OrderByDescending(People).ThenBy(x => x.id).ToList().IndexOf(record) + 1;
		}
	}
}
