using System;
using President.Models.Defs;

namespace President.Models
{
	/// <summary>
	/// バトル対象
	/// One mob to beat in a battle or restaurant event, with its remaining hp.
	/// </summary>
	public class BattleTargetModel
	{
		[SerializableField("id")]
		protected XorInt m_id;

		[SerializableField("mobId", "対象のモブ")]
		protected Def<MobDef>.Ref m_mob;

		[SerializableField("hp")]
		protected XorInt m_hp;

		[SerializableField("maxHp")]
		protected XorInt m_maxHp;

		[SerializableField("expiredAt", "消える日時"), Optional]
		protected DateTime m_expiredAt = DateTime.MaxValue;

		[SerializableField("message", "セリフ"), Optional]
		protected string m_message;

		public int id { get { return m_id; } }

		public MobDef mob { get { return m_mob.Value; } }

		public int hp
		{
			get { return m_hp; }
			set { m_hp = value; }
		}

		public int maxHp { get { return m_maxHp; } }

		public DateTime expiredAt { get { return m_expiredAt; } }

		public string message { get { return m_message; } }

		/// <summary>
		/// Set once the mob has left the city after being beaten; never sent.
		/// </summary>
		public bool disappeared { get; set; }
	}
}
