using UnityEngine;
using President.Models;


namespace President.Models.Skills
{
	/// <summary>
	/// 輸送パッシブスキルのモデル
	/// </summary>
	[StaticSerializable, SubClass(PassiveSkillType.SHIPPING)]
	public class ShippingPassiveSkill : Models.Defs.BuildingPassiveSkill
	{
		/// <summary>
		/// スキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected ShippingParam m_skillParam;

		/// <summary>
		/// スキルパラメーター. (管理画面用)
		/// </summary>
		public override Models.Defs.BuildingPassiveSkill.SkillParam skillParam
		{
			// Both getters return the same field. This one exposes it as the base parameter type
			// for the management screen.
			get { return m_skillParam; }
		}

		/// <summary>
		/// 輸送のスキルパラメーター
		/// </summary>
		public ShippingParam shippingParam
		{
			// Gives typed access to the same instance, so shipping code needs no cast.
			get { return m_skillParam; }
		}

		/// <summary>
		/// 輸送のスキルパラメーター
		/// </summary>
		public class ShippingParam : Models.Defs.BuildingPassiveSkill.SkillParam
		{
			/// <summary>
			/// トラックモブID
			/// </summary>
			[SerializableField("mobId", "トラックモブ")]
			[Optional]
			public Def<Defs.MobDef>.Ref m_mobId = null;

			/// <summary>
			/// パネル名
			/// </summary>
			[SerializableField("panel", "パネル名")]
			[Optional]
			public string m_panelName = "ShippingPanel";

			/// <summary>
			/// パネル名
			/// </summary>
			public string panelName { get { return m_panelName; } }

			/// <summary>
			/// トラックに乗るモブ
			/// </summary>
			public Defs.MobDef truckMob { get { return m_mobId == null ? null : m_mobId.Value; } }
		}
	}
}
