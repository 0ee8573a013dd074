/*
 * Holds a team's id, translated name, member user references and level. It also offers static
 * helpers that choose team-wide or per-user figures from Session.current.isTeamMulti. In team
 * mode, rank and people come from summing each member's current population, level comes from the
 * team's level definition and the name from the team. Otherwise the user's own rank, level,
 * population and name are returned. Team lookups that find no team return -1.
 */
using System.Collections.Generic;
using UnityEngine;
using President.Models.Defs;
using System.Linq;

namespace  President.Models
{
	public class TeamModel : ILockable, IHasHash, IHasRank, IHasTeamId
	{
		/// <summary>
		/// A default instance whose id is 0, the same value as InvalidTeamId.
		/// </summary>
		public static readonly TeamModel empty = new TeamModel();
		public static readonly int InvalidTeamId = 0;

		[SerializableField("teamId")]
		protected XorInt m_id = 0;

		[SerializableField("name")]
		protected TranslateModel m_name;

		[SerializableField("userIds")]
		protected List<Users.Ref> m_users = new List<Users.Ref>();

		[SerializableField("level")]
		[TemporaryOptional]
		protected Def<TeamLevelDef>.Ref m_level = new Def<TeamLevelDef>.Ref(1);

		private Locker m_locker = new Locker();
		private int m_rank;

		public TeamModel(){
		}

		public TeamModel(IHasTeamId hasTeam)
		{
			this.id = hasTeam.teamId;
			// Uses the id's text as the name, so a team built this way has a name before any other
			// is set.
			this.m_name = new TranslateModel(id.ToString());
		}

		Locker ILockable.locker { get { return m_locker; } }
		int IHasTeamId.teamId { get { return id; } }
		string IHasHash.hash { get { return id.ToString(); } }

        private static Logger s_logger = new Logger("ingame.model.team");

		public int id
		{
			get { return m_id; }
			set { m_id = value; }
		}
		
		public List<Users.Ref> users{
			get	{
				return m_users;
			}
		}

		public TeamLevelDef level
		{
			get { return m_level.Value; }
			set { this.m_level = value.Reference; }
		}

		public string name
		{
			get { return m_name; }
		}

		public Color color
		{
			get {
				// Takes the color from the first listed member, so a team with no users throws
				// InvalidOperationException from First.
				return Session.current.RetrieveUser(users.First().id).buildingColor.color;
            }
        }

		public int rank
		{
			get { return m_rank; }
			set
			{
				if (m_rank == value)
				{
					return;
				}

				m_rank = value;
			}
		}

		public void AddUser(UserModel user)
		{
			m_users.Add(user.Reference);
		}

		/// <summary>
		/// In team mode the "rank" is the team's summed population, not a rank value.
		/// </summary>
		public static long GetRank(UserModel user)
		{
			if (Session.current.isTeamMulti)
			{
				return GetCurrentPeople(user);
			}
			else
			{
				return user.rank;
			}
		}

		public static LevelDef GetCurrentLevel(UserModel user)
		{
			if (Session.current.isTeamMulti)
			{
				return user.GetTeam().level.ToLevel();
			}
			else
			{
				return user.level;
			}
		}

		public static long GetCurrentPeople(UserModel user)
		{
			if (Session.current.isTeamMulti)
			{
				return GetCurrentPeople((IHasTeamId)user);
			}
			else
			{
				return user.population.currentPeople;
			}
		}

		/// <summary>
		/// For example, members with 120 and 80 current people give 200. A team with no members
		/// gives 0, and a team that is not found gives -1.
		/// </summary>
		public static long GetCurrentPeople(IHasTeamId hasTeamId)
		{
			TeamModel team = Session.current.teams.Get(hasTeamId);
			if (team == null)
			{
				return -1;
			}
			IEnumerable<UserModel> users = team.users.Select(x => x.GetValue(Session.current));
			long value = 0;
			
			foreach (var user in users)
			{
				value += user.population.currentPeople;
			}

			return value;
		}

		/// <summary>
		/// Returns -1 when no team exists for the reference; otherwise it reads flagCount from the
		/// buildings overview entry indexed by that same reference.
		/// </summary>
		public static int GetFlagCount(Users.Ref hasTeamId)
		{
			var team = Session.current.teams.Get(hasTeamId);
			if (team == null)
			{
				return -1;
			}
			return Session.current.buildings.overview[hasTeamId].flagCount;
		}

		public static string GetTeamName(UserModel user)
		{
			if (Session.current.isTeamMulti)
			{
				// The lookup result is used without a null check, so a user with no team throws
				// here in team mode.
				return Session.current.teams.Get(user).name;
			}
			else
			{
				return user.name;
			}
		}
		
	}
}
