/*
 * Describes an event of type BALLOON or COIN, mapped from serialized fields: id, position, counts,
 * start time, duration, default and bonus rewards, a mission and a file name, with expiry and a
 * reward array as optional fields. After loading, state changes only through three methods.
 * OnAction overwrites the total count, Complete sets the completed flag and stores expiry and
 * rewards, and Open sets the opened flag. Neither flag carries a serialization attribute, and both
 * start false.
 */
using System;
using System.Collections.Generic;
using President.Models.Defs;

namespace  President.Models
{
	public class SurpriseModel : ModelBase
	{
		[SerializableField("id")]
		private XorInt m_id;
		[SerializableField("position")]
		private XorInt m_position;
		[SerializableField("type")]
		private Type m_type;
		[SerializableField("maxCount")]
		private XorInt m_maxCount;
		[SerializableField("totalCount")]
		private XorInt m_totalCount;
		[SerializableField("startAt")]
		private DateTime m_startAt;
		[SerializableField("duration")]
		private XorInt m_duration;
		[SerializableField("defaultReward")]
		private Reward m_defaultReward;
		[SerializableField("bonusRewards")]
		private List<BonusReward> m_bonusRewards;
		[SerializableField("mission")]
		private MissionDef m_mission;
		[SerializableField("fileName")]
		private string m_fileName;

		public enum Type
		{
			BALLOON,
			COIN
		}
		[Serializable]
		public class BonusReward
		{
			[SerializableField("count")]
			private XorInt m_count;
			[SerializableField("reward")]
			private Reward m_reward;

			public int count
			{
				get { return m_count; }
			}

			public Reward reward
			{
				get { return m_reward; }
			}
		}

		/***************
		 * optional
		 **************/
		[OptionalAttribute]
		[SerializableField("expire")]
		private DateTime m_expire;
		[OptionalAttribute]
		[SerializableField("rewards")]
		private Reward[] m_rewards;


		public SurpriseModel() {}

		public int id
		{
			get { return m_id; }
		}

		public int position
		{
			get { return m_position; }
		}

		public Type type
		{
			get { return m_type; }
		}

		public int maxCount
		{
			get { return m_maxCount; }
		}

		public int totalCount
		{
			get { return m_totalCount; }
		}

		public DateTime startAt
		{
			get { return m_startAt; }
		}

		public int duration
		{
			get { return m_duration; }
		}

		public Reward defaultReward
		{
			get { return m_defaultReward; }
		}

		public List<BonusReward> bonusRewards
		{
			get { return m_bonusRewards; }
		}

		public MissionDef mission
		{
			get { return m_mission; }
		}

		public string fileName
		{
			get { return m_fileName; }
		}

		public DateTime expire
		{
			get { return m_expire; }
		}

		public Reward[] rewards
		{
			get { return m_rewards; }
		}

		/// <summary>
		/// Derived on each read rather than stored; for example, maxCount 10 and totalCount 3 give
		/// 7.
		/// </summary>
		public XorInt remainingCount
		{
			get { return m_maxCount - m_totalCount; }
		}

		public bool isCompleted { get; private set; }
		public bool isOpened { get; private set; }

		/// <summary>
		/// Replaces the total instead of adding to it, so callers pass the new running total.
		/// </summary>
		public void OnAction(int totalCount)
		{
			m_totalCount = totalCount;
		}

		/// <summary>
		/// Does not touch isOpened, so Complete and Open can be called in either order.
		/// </summary>
		public void Complete(DateTime expire, Reward[] rewards)
		{
			this.isCompleted = true;
			this.m_expire = expire;
			this.m_rewards = rewards;
		}
		
		public void Open()
		{
			this.isOpened = true;
		}
	}
}
