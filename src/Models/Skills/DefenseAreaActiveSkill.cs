/*
 * Defines a skill that, once its price is paid, starts a defense skill action on a building. The
 * nested parameter class is read from serialized data and holds a duration and a list of effect
 * entries. GetEffects passes through those entries' string values. Invoke sends the
 * action-creating callback and building.PrepareActiveSkill to PriceCheck.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.President.Models.Actions.Staff;

namespace President.Models.Skills
{
	[StaticSerializable, SubClass(SkillType.DEFENSE_AREA)]
	public class DefenseAreaActiveSkill : BuildingAbilityBuildingActiveSkill
	{
		/// <summary>
		/// 迎撃スキルのパラメーター。
		/// </summary>
		public class BuildingsSkillParam
		{
			/// <summary>
			/// 迎撃エリア状態の持続時間。
			/// </summary>
			[SerializableField("time", "時短時間")]
			protected ScalableTimeSpan m_time;

			/// <summary>
			/// 迎撃スキルのエフェクトのリスト。
			/// </summary>
			[SerializableField("effects", "アセットバンドルファイル名")]
			protected List<TranslateModel> m_effects;

			public ScalableTimeSpan time { get { return m_time; } }

			/// <summary>
			/// Builds a new list of each entry's Value on every call, so callers can change the
			/// result without touching m_effects; a null m_effects makes Select throw.
			/// </summary>
			public List<string> effects { get { return m_effects.Select(x => x.Value).ToList(); } }
		}
		#region SerializeField

		/// <summary>
		/// 迎撃スキルのパラメーター。
		/// </summary>
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;
		#endregion

		#region Properties

		/// <summary>
		/// 迎撃スキルのパラメーター。
		/// </summary>
		public BuildingsSkillParam skillParam { get { return m_skillParam; } }

		#endregion

		#region Public Methods

		/// <summary>
		/// 効果。
		/// </summary>
		public override List<string> GetEffects()
		{
			return skillParam.effects;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// 説明文を取得する。
		/// </summary>
		protected override string GetDescription()
		{
			// No format arguments are passed, so the description must contain no placeholders such
			// as {0}, which would throw FormatException; doubled braces come out as single ones.
			return string.Format(descDef.description);
		}

		/// <summary>
		/// アクティブスキルを発動する
		/// </summary>
		/// <param name="user">ユーザーモデル</param>
		/// <param name="building">建築物のモデル</param>
		public override void Invoke(UserModel user, BuildingModel building)
		{
			PriceCheck(user, building,
				() =>
				{
					// This callback is the only place the defense action is created.
					user.CreateDefenseSkillAction(building);
				},
				building.PrepareActiveSkill);
		}

		#endregion
	}
}
