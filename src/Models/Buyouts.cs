/*
 * Serializable models for building buyouts. BuyoutActionLogFormatter stores the attacking user id,
 * the target user id, the target building def and a success flag, built either from raw values or
 * from a BuyoutBuildingModel resolved against a user's buildings. BuyoutBuildingModel references
 * the target building and either a branch building or a user carrying out the buyout, together
 * with start and completion times, the success flag, the coin paid and a finish flag. The acting
 * user is the branch's owner when a branch resolves, and the stored user otherwise. The cooldown
 * ends ADD_COOLTIME after completedAt.
 */
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	public class BuyoutActionLogFormatter
	{
		[SerializableField("attackUserId","買収した側のUserId")]
		protected XorInt	m_attackUserId;
		[SerializableField("targetUserId","買収された側のUserId")]
		protected XorInt	m_targetUserId;
		[SerializableField("targetBuildingId","買収対象建物ID")]
		protected Def<BuildingDef>.Ref m_targetBuilding;
		[SerializableField("isBuyout","買収成功判定"), Optional]
		protected bool m_isBuyout;

		public BuyoutActionLogFormatter()
		{
		}

		public BuyoutActionLogFormatter( int attackUser, int targetUser, BuildingDef Building )
		{
			m_attackUserId = attackUser;
			m_targetUserId = targetUser;
			m_targetBuilding = Building.Reference;
		}

		public BuyoutActionLogFormatter( BuyoutBuildingModel model, UserModel user, bool buyout )
		{
			// The target must resolve in user.buildings, because its user and def are read without
			// a check.
			var targetBul = model.targetHash.GetValue( user.buildings );
			var targetBranch = model.GetBranch( user.buildings );
			// With no branch, the attacker id becomes 0. GetUser instead falls back to the stored
			// user.
			m_attackUserId = targetBranch != null ? targetBranch.user.id : 0;
			m_targetUserId = targetBul.user.id;
			m_targetBuilding = targetBul.def.Reference;
			m_isBuyout = buyout;
		}

		public int attackUserId { get { return m_attackUserId; } }
		public int targetUserId { get { return m_targetUserId; } }
		
		public BuildingDef targetBuilding{get{ return m_targetBuilding.Value; }}
		public bool isBuyout{get{ return m_isBuyout; }}

		public static BuyoutActionLogFormatter	CreateEmpty()
		{
			// A placeholder record with zero user ids and the first building def returned by
			// GetAll.
			return new BuyoutActionLogFormatter(0, 0, Def<BuildingDef>.GetAll().FirstOrDefault());	
		}
	}
	
	
	[Describe( "買収のデータ構造" )]
	public class BuyoutBuildingModel : ModelBase
	{
		[SerializableField("targetHash", "買収対象の建物")]
		protected CollectionManager<BuildingModel>.Ref	m_targetHash;

		[SerializableField("branchHash", "買収を実行している支社"), Optional]
		protected CollectionManager<BuildingModel>.Ref	m_branchHash;

		[SerializableField("userId", "買収を実行しているユーザ"), Optional]
		protected Users.Ref	m_user;

		[SerializableField("startedAt", "買収開始時刻"), Optional]
		protected System.DateTime	m_startedAt;

		[SerializableField("isBuyout", "買収が成功するか")]
		protected bool	m_isBuyout;

		[SerializableField("completedAt", "買収完了時刻")]
		protected System.DateTime	m_completedAt;

		[SerializableField("payCoin"), Optional]
		protected XorLong	m_payCoin;

		[SerializableField("isFinish" )]
		protected bool m_isFinish;

		public BuyoutBuildingModel()
		{
		}

		/// <summary>
		/// Shared core for the two public constructors. It passes hash to ModelBase and clears
		/// isFinish. Each public overload then sets only one of branch or user, so the other stays
		/// null.
		/// </summary>
		private BuyoutBuildingModel( CollectionManager<BuildingModel>.Ref target, string hash, System.DateTime start, System.DateTime complete, bool success, long coin ) : base( hash )
		{
			m_targetHash = target;
			m_startedAt = start;
			m_completedAt = complete;
			m_isBuyout = success;
			m_payCoin = coin;
			m_isFinish = false;
		}

		public BuyoutBuildingModel( CollectionManager<BuildingModel>.Ref target, CollectionManager<BuildingModel>.Ref branch, string hash, System.DateTime start, System.DateTime complete, bool success, long coin ) : this( target, hash, start, complete, success, coin )
		{
			m_branchHash = branch;
		}

		public BuyoutBuildingModel( CollectionManager<BuildingModel>.Ref target, Users.Ref user, string hash, System.DateTime start, System.DateTime complete, bool success, long coin ) : this( target, hash, start, complete, success, coin )
		{
			m_user = user;
		}

		public CollectionManager<BuildingModel>.Ref targetHash { get { return m_targetHash; } set { m_targetHash = value; } }

		public Users.Ref user { get { return m_user; } set { m_user = value; } }
		public System.DateTime startedAt { get { return m_startedAt; } set { m_startedAt = value; } }
		public bool isBuyout { get { return m_isBuyout; } }
		
		public System.DateTime completedAt { get{ return m_completedAt; } }

		public long payCoin{get{ return m_payCoin; }}

		public bool isFinish { get { return m_isFinish; } }

		public CollectionManager<BuildingModel>.Ref branchHash { get { return m_branchHash; } }

		/// <summary>
		/// The cooldown that follows a completed buyout: it ends ADD_COOLTIME (half an hour, as the
		/// cool-time bar counts it in CoolTimeBarController) after completedAt.
		/// </summary>
		public static readonly System.TimeSpan ADD_COOLTIME = System.TimeSpan.FromMinutes(30);
		/// <summary>
		/// Completing at 10:00 gives a coolTime of 10:30.
		/// </summary>
		public System.DateTime coolTime { get { return m_completedAt + ADD_COOLTIME; } }

		public Users.Ref GetUser( Buildings buildings )
		{
			var branch = GetBranch( buildings );
			// The branch owner takes precedence over m_user.
			return branch != null ? branch.user : user;
		}

		public void Finish()
		{
			m_isFinish = true;
		}

		/// <summary>
		/// Marks the buyout as failed and completes it at the current TimeProvider time, which also
		/// restarts the cooldown from now.
		/// </summary>
		public void LessResources()
		{
			m_isBuyout = false;
			m_completedAt = TimeProvider.time;
		}

		public void SetCompletedAt( System.DateTime time )
		{
			m_completedAt = time;
		}

		public bool IsOwned( UserModel user )
		{
			// Returns false when no user reference is stored, so a branch-run buyout never matches
			// a user.
			return m_user != null && m_user.IsSameUser( user );
		}

		public bool IsOwned( BuildingModel branch )
		{
			// Returns false when no branch reference is stored, and otherwise compares hashes.
			return m_branchHash != null && m_branchHash.hash == branch.hash;
		}


		public BuildingModel GetBranch( Buildings buildings )
		{
			return m_branchHash == null ? null : m_branchHash.GetValue( buildings );
		}
	}
}
