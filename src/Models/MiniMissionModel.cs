/*
 * Wraps mission data from the multiplayer API with who completed it and when. Completion is stored
 * only as a timestamp, and Finish sets it together with the completing user. Checking conditions
 * needs parent to be set, because each condition is evaluated for the parent's user with an empty
 * progress record.
 */
using System.Linq;
using President.Models.Apis.MultiPlay;

namespace President.Models
{
	[System.Obsolete]
	public class MiniMissionModel : ModelBase
	{
		[SerializableField("miniMission")]
		Apis.MultiPlay.MiniMissionModel m_data;

		[SerializableField("completeUserId")]
		[Optional]
		Users.Ref m_user;

		[SerializableField("completedAt")]
		[Optional]
		System.DateTime m_completedAt;

		public MiniMissionModel() { }

		public Apis.MultiPlay.MiniMissionModel data { get { return m_data; } }
		public Users.Ref user { get { return m_user; }
			set { m_user = value; }
		}
		public System.DateTime completedAt { get { return m_completedAt; } }

		/// <summary>
		/// Completion has no separate flag: it reads the timestamp's validity. Clearing it writes
		/// DateTime.MinValue.
		/// </summary>
		bool m_completed {
			get { return m_completedAt.IsValid(); }
			set { m_completedAt = value ? TimeProvider.time : System.DateTime.MinValue; }
		}
		public bool completed { get { return m_completed; } }

		public MiniMissions parent { get; set; }

		public void Finish( Users.Ref completeUser ) {
			m_completed = true;
			user = completeUser;
		}

		/// <summary>
		/// Returns false rather than throwing when no parent is set.
		/// </summary>
		public bool isReadyForFinish { get {
			return parent != null && IsReadyForFinish( parent.user );
		} }

		/// <summary>
		/// Passes NullProgress, so progress-based conditions always see a value of 0. Throws if
		/// parent is null.
		/// </summary>
		public bool IsValidCondition( TargetUserCondtion cond ) {
			return cond.IsValid( parent.user, MissionConditionProgressModel.NullProgress );
		} 

		public bool IsReadyForFinish( UserModel user ) {
			return data.completeConditions.All( x => IsValidCondition( x ) );
		}
	}
}
