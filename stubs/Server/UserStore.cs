// Part of the stand-in for the game's server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace President.Server
{
	/// <summary>
	/// A player the stand-in keeps: the account (token, key, region, database number), the city
	/// as the login answer gives it (a plain tree of a SingleLoginModel), the actions accepted and
	/// the productions under way.
	/// </summary>
	public class UserRecord
	{
		public int id;
		public string token;
		public string key;
		public string region = "near";
		public string dbno = "1";
		public string deviceId;
		public Dictionary<string, object> city;
		public int actionCount;
		public int loginCount;
		public readonly List<Production> productions = new List<Production>();
		/// <summary>
		/// The sequence number of the last action the server sent to the player.
		/// </summary>
		public int sequence;
		/// <summary>
		/// The ids of the players this player follows.
		/// </summary>
		public readonly HashSet<int> follows = new HashSet<int>();
		/// <summary>
		/// The profile's comment; null until the player sets one.
		/// </summary>
		public string comment;
		/// <summary>
		/// The "good"s the player gave to cities visited.
		/// </summary>
		public int goods;
		/// <summary>
		/// The computer's mayors (indexes in the settings) the player has beaten.
		/// </summary>
		public readonly HashSet<int> npcsBeaten = new HashSet<int>();
		/// <summary>
		/// The present box: PresentModel trees, oldest first.
		/// </summary>
		public readonly List<Dictionary<string, object>> presents = new List<Dictionary<string, object>>();
		/// <summary>
		/// The day of the last login bonus, and how many the player had.
		/// </summary>
		public DateTime? lastBonusDay;
		/// <summary>
		/// The day (UTC) the player started, and the last day they logged in.
		/// </summary>
		public DateTime firstDay = DateTime.UtcNow.Date;
		public DateTime lastLoginDay = DateTime.UtcNow.Date;
		public int bonusDays;
		/// <summary>
		/// The ids of the missions the player cleared.
		/// </summary>
		public readonly HashSet<int> missionsCleared = new HashSet<int>();
		/// <summary>
		/// The item the player asks others for, while asked; null when none.
		/// </summary>
		public ExchangeRequest exchangeRequest;
		/// <summary>
		/// The day (yyyy-MM-dd) the player last shared a picture.
		/// </summary>
		public string lastShareDate;
		/// <summary>
		/// The parental password, while one is set.
		/// </summary>
		public string parentalPassword;
		/// <summary>
		/// The e-mail account that moves the player to another device, once registered.
		/// </summary>
		public Accounts.Account account;
		/// <summary>
		/// The serial codes the player has used.
		/// </summary>
		public readonly HashSet<string> serialCodes = new HashSet<string>();
		/// <summary>
		/// The points the player earned giving items asked for.
		/// </summary>
		public int exchangePoints;
		/// <summary>
		/// The end of the player's running hunt.
		/// </summary>
		public DateTime huntUntil;
		/// <summary>
		/// The shipping orders of the player's buildings, by building hash.
		/// </summary>
		public readonly Dictionary<string, List<Dictionary<string, object>>> shippings = new Dictionary<string, List<Dictionary<string, object>>>();
		/// <summary>
		/// The player's areas other than the one they are in, with their buildings, by area kind.
		/// </summary>
		public readonly Dictionary<int, KeyValuePair<Dictionary<string, object>, List<object>>> otherAreas = new Dictionary<int, KeyValuePair<Dictionary<string, object>, List<object>>>();
	}

	/// <summary>
	/// An item a player asks the others for; each other player gives once.
	/// </summary>
	public class ExchangeRequest
	{
		public long id;
		public int itemId;
		public DateTime createdAt;
		public readonly HashSet<int> donors = new HashSet<int>();
	}

	/// <summary>
	/// A product queued in a building of the player: it ends at finishAt; sent once its results
	/// went to the player, until the player collects it.
	/// </summary>
	public class Production
	{
		public string hash;
		public int productItemId;
		public DateTime finishAt;
		public bool sent;
	}

	/// <summary>
	/// The players of this run, in memory (a restart forgets them; a client that still holds an
	/// old token is kept again with a new city). Callers lock the store while they use a record.
	/// </summary>
	public class UserStore
	{
		private readonly Dictionary<string, UserRecord> m_byToken = new Dictionary<string, UserRecord>();
		private int m_lastId;

		public UserRecord Create(string deviceId)
		{
			var user = new UserRecord
			{
				id = ++m_lastId,
				token = Guid.NewGuid().ToString("N"),
				key = Guid.NewGuid().ToString("N"),
				deviceId = deviceId,
			};
			m_byToken[user.token] = user;
			return user;
		}

		/// <summary>
		/// Keeps a player whose token this store does not know (issued before it started).
		/// </summary>
		public UserRecord Adopt(string token)
		{
			var user = Create(null);
			m_byToken.Remove(user.token);
			user.token = token;
			m_byToken[token] = user;
			return user;
		}

		public UserRecord ByToken(string token)
		{
			UserRecord user;
			if (token != null && m_byToken.TryGetValue(token, out user))
			{
				return user;
			}
			return null;
		}

		public UserRecord ById(int id)
		{
			return m_byToken.Values.FirstOrDefault(x => x.id == id);
		}

		public IEnumerable<UserRecord> all
		{
			get { return m_byToken.Values; }
		}
	}
}
