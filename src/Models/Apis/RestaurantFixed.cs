/*
 * Request to /restaurant/fixed-damage that posts a list of damage entries and receives a list of
 * models, each holding an id, an hp value and rewards.
 */
using System.Collections.Generic;
using President.Models;
using President.Networking;

namespace President.Models.Apis
{
	/**
	 * 飲食店予約API
	 */
	[EntryPoint("/restaurant/fixed-damage")]
	public class RestaurantFixed : Api<List<RestaurantFixedResponseModel>>
	{
		[PostParam("battles")]
		public List<FixedDamageData> m_battles;

		/// <summary>
		/// One posted entry: the damage amount goes under key damage and the target id under key
		/// id.
		/// </summary>
		public class FixedDamageData
		{
			[PostParam("damage")]
			public int m_damage;

			[PostParam("id")]
			public int m_targetId;
		}
	}

	public class RestaurantFixedResponseModel
	{
		[SerializableField("id")]
		public int battleTargetId;

		[SerializableField("hp")]
		protected int m_hp;

		[SerializableField ("rewards")]
		protected List<Reward> m_rewards;

		public List<Reward> rewards {
			get {
				return m_rewards;
			}
		}
	}
}
