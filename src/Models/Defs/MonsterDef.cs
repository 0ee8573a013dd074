namespace President.Models.Defs
{
	using Grid;
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A monster that attacks buildings of targetType, with separate rewards for defending and for
	/// supporting.
	/// </summary>
	[StaticSerializable]
	public class MonsterDef : Def<MonsterDef>
	{
		/// <summary>
		/// 対象の建物タイプ。
		/// </summary>
		[SerializableField("targetType", desc: "対象の建物type")]
		private Def<BuildingTypeDef>.Ref m_targetType;

		/// <summary>
		/// 怪獣名。
		/// </summary>
		[SerializableField("name", desc: "怪獣名")]
		private TranslateModel m_name;

		/// <summary>
		/// サイズ。
		/// </summary>
		[SerializableField("shape", desc: "怪獣のサイズ")]
		private int[] m_shape;

		/// <summary>
		/// 怪獣説明。
		/// </summary>
		[SerializableField("description", desc: "怪獣説明")]
		private TranslateModel m_description;

		/// <summary>
		/// HP。
		/// </summary>
		[SerializableField("hp", desc: "HP")]
		private XorInt m_hp;

		/// <summary>
		/// 歩行スピード。
		/// </summary>
		[SerializableField("speed", desc: "歩行スピード")]
		protected ScalableTimeSpan m_speed;

		/// <summary>
		/// 滞在時間。
		/// </summary>
		[SerializableField("time", desc: "滞在時間")]
		protected DateTime m_time;

		/// <summary>
		/// アセットのパス。
		/// </summary>
		[SerializableField("filePath", desc: "アセットのパス")]
		protected TranslateModel m_filePath;

		/// <summary>
		/// 防衛報酬。
		/// </summary>
		[SerializableField("defenseRewards", desc: "防衛報酬")]
		protected List<Reward> m_defenseRewards;

		/// <summary>
		/// 協力報酬。
		/// </summary>
		[SerializableField("supportRewards", desc: "協力報酬")]
		protected List<Reward> m_supportRewards;

		/// <summary>
		/// 破壊までにかかる時間。
		/// </summary>
		[SerializableField("destructionTime", desc: "破壊までにかかる時間")]
		protected ScalableTimeSpan m_destructionTime;

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_targetType"/> のプロパティ。
		/// </summary>
		public BuildingTypeDef targetType
		{
			get { return this.m_targetType.Value; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_name"/> のプロパティ。
		/// </summary>
		public string name
		{
			get { return this.m_name; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_shape"/> のプロパティ。
		/// </summary>
		public Vector2 shape
		{
			// The stored shape needs at least two entries, or this throws
			// IndexOutOfRangeException; extra entries are ignored. For example, [2, 3] gives (2,
			// 3).
			get { return new Vector2(m_shape[0], m_shape [1]); }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_description"/> のプロパティ。
		/// </summary>
		public string description
		{
			get { return this.m_description; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_hp"/> のプロパティ。
		/// </summary>
		public int hp
		{
			get { return this.m_hp; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_speed"/> のプロパティ。
		/// </summary>
		public ScalableTimeSpan speed
		{
			get { return this.m_speed; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_time"/> のプロパティ。
		/// </summary>
		public DateTime time
		{
			get { return this.m_time; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_filePath"/> のプロパティ。
		/// </summary>
		public string filePath
		{
			get { return this.m_filePath; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_defenseRewards"/> のプロパティ。
		/// </summary>
		public List<Reward> defenseRewards
		{
			// Returns the stored list itself, so changes alter the shared definition. The same
			// applies to supportRewards.
			get { return this.m_defenseRewards; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_supportRewards"/> のプロパティ。
		/// </summary>
		public List<Reward> supportRewards
		{
			get { return this.m_supportRewards; }
		}

		/// <summary>
		/// <see cref="President.Models.Defs.MonsterDef.m_destructionTime"/> のプロパティ。
		/// </summary>
		public ScalableTimeSpan destructionTime
		{
			get { return this.m_destructionTime; }
		}
	}
}
