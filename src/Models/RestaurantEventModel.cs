/*
 * Event settings registered as the RESTAURANT subclass of EventModel. The serialized fields cover
 * the targets, the damage per serving, the serving interval, an offline interval scale and an
 * optional event item, all exposed through read-only properties.
 */
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// レストランイベント
	/// Guests of a restaurant (or spa) hit the event targets with power, one serving every
	/// interval seconds.
	/// </summary>
	[SubClass(EventModelType.RESTAURANT)]
	public class RestaurantEventModel : EventModel
	{
		public enum RestaurantType
		{
			RESTAURANT,
			SPA,
		}

		/// <summary>
		/// Initialized to true, so the event counts as available unless the data sets the flag to
		/// false.
		/// </summary>
		[SerializableField("available", "有効か"), Optional]
		protected bool m_available = true;

		[SerializableField("targets", "対象"), Optional]
		protected List<BattleTargetModel> m_targets = new List<BattleTargetModel>();

		[SerializableField("power", "1回の接客で与えるダメージ")]
		protected XorInt m_power;

		/// <summary>
		/// Initialized to 3 seconds.
		/// </summary>
		[SerializableField("interval", "接客の間隔(秒)"), Optional]
		protected XorInt m_interval = 3;

		/// <summary>
		/// Initialized to 1.
		/// </summary>
		[SerializableField("offlineScale", "オフライン時の接客間隔の倍率"), Optional]
		protected float m_offlineScale = 1f;

		[SerializableField("eventItemId", "イベントアイテム"), Optional]
		protected Def<ItemDef>.Ref m_eventItem;

		public bool available { get { return m_available; } }

		public List<BattleTargetModel> targets { get { return m_targets; } }

		public int power { get { return m_power; } }

		public int interval { get { return m_interval; } }

		public float offlineScale { get { return m_offlineScale; } }

		/// <summary>
		/// Null when no item reference was set; otherwise the definition is resolved through the
		/// reference's Value.
		/// </summary>
		public ItemDef eventItem { get { return m_eventItem == null ? null : m_eventItem.Value; } }
	}
}
