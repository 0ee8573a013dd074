/*
 * Holds one attack log entry whose values come from the serialized fields named in each
 * SerializableField attribute and are exposed through read-only properties. CreateDummy builds a
 * filled-in instance without reading those fields, using the current TimeProvider time and every
 * item definition.
 */
using System;
using System.Collections.Generic;

namespace President.Models.Apis.Attack
{
	public class AttackLogModel
	{
		//-1-
		[SerializableField ("user", "ユーザー")]
		protected UserRelationshipModel m_user;

		//-2-
		[SerializableField ("userAttackId", "攻撃のID")]
		protected int m_userAttackId;

		//-3-
		[SerializableField ("attackTime", "攻撃日時")]
		protected DateTime m_attackTime;

		//-4-
		[SerializableField ("developPoint", "増減したDevelopPoint")]
		protected int m_developPoint;

		//-5-
		[SerializableField ("coin", "増減したコイン")]
		[TemporaryOptional]
		protected int m_coin;

		//-6-
		[SerializableField ("items", "奪われたアイテム")]
		[TemporaryOptional]
		private List<Reward> m_items = new List<Reward>();

		public UserRelationshipModel user {
			get{ return m_user; }
		}

		public int userAttackId {
			get{ return m_userAttackId; }
		}

		public DateTime attackTime {
			get{ return m_attackTime; }
		}

		public int developPoint {
			get{ return m_developPoint; }
		}

		public int coin {
			get{ return m_coin; }
		}

		public List<Reward> items {
			get{ return m_items; }
		}

		public static AttackLogModel CreateDummy ()
		{
			AttackLogModel model = new AttackLogModel ();
			model.m_user = UserRelationshipModel.CreateDummy ();
			// The unary plus changes nothing, so the time is one hour and one second before
			// TimeProvider.time; at 12:00:00 this gives 10:59:59.
			model.m_attackTime = TimeProvider.time - TimeSpan.FromHours (1) - +TimeSpan.FromSeconds (1);
			model.m_developPoint = -10;
			model.m_coin = -20;
			model.m_items = new List<Reward> ();
			// Adds one ItemReward of value 1 for each item definition, so the list is as long as
			// what GetAll returns.
			foreach( var item in Def<President.Models.Defs.ItemDef>.GetAll() )
			{
				var ra = new ItemReward();
				ra.item = item;
				ra.value = 1;
				model.m_items.Add( ra );
			}
			return model;
		}
	}
}
