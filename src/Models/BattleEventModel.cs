using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// バトルイベント
	/// Mobs in the city can be fought; targets are the ones still to beat, with the items the
	/// battle offers.
	/// </summary>
	[SubClass(EventModelType.BATTLE)]
	public class BattleEventModel : EventModel
	{
		[SerializableField("targets", "バトル対象"), Optional]
		protected List<BattleTargetModel> m_targets;

		[SerializableField("items", "バトルで使えるアイテム"), Optional]
		protected List<BattleItemModel> m_items;

		[SerializableField("showBalloon", "モブに吹き出しを出すか"), Optional]
		protected bool m_showBalloon;

		public List<BattleTargetModel> targets
		{
			get { return m_targets; }
			set { m_targets = value; }
		}

		public List<BattleItemModel> items { get { return m_items; } }

		public bool showBalloon { get { return m_showBalloon; } }
	}
}
