/*
 * Defines three active building skills that the serializer picks by their SkillType attribute and
 * fills through ObjSerializer.DeserializeFields. Each Invoke passes PriceCheck a deferred action
 * on the user plus the building's PrepareActiveSkill, so no skill acts on its own. Only the
 * silence skill carries extra parameters: a duration and a list of effect names.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.President.Models.Actions.Staff;

namespace President.Models.Skills
{
	/// <summary>
	/// 仕事部屋専用スキル
	/// 工房ブースト
	/// </summary>
	[StaticSerializable]
	[SubClass(SkillType.INCREASE_PRODUCT_ITEM)]
	public class BoostProductItemActiveSkill : BoostGenerateProductActiveSkill, IStaticSerializable
	{
		/// <summary>
		/// Explicit interface implementation, so it is reachable only through an
		/// IStaticSerializable reference.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public override void Invoke (UserModel user, BuildingModel building)
		{
			// The lambda is built here but not run; PriceCheck decides whether and when to call
			// it.
			PriceCheck (user, building, () => {
				user.BoostProductSkillAction(building);
			}, building.PrepareActiveSkill);
		}
	}

	/// <summary>
	/// コインブーストスキル
	/// </summary>
	[SubClass(SkillType.INCREASE_COIN)]
	[StaticSerializable]
	public class BoostCoinActiveSkill : BoostGenerateProductActiveSkill, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public override void Invoke (UserModel user, BuildingModel building)
		{
			PriceCheck (user, building, () => {
				user.BoostCoinSkillAction(building);
			}, building.PrepareActiveSkill);
		}
	}

	/// <summary>
	/// 施設スキル
	/// </summary>
	[StaticSerializable]
	[SubClass(SkillType.TAKE_SILENCE)]
	public class TakeSilenceActiveSkill : BuildingAbilityBuildingActiveSkill, IStaticSerializable {
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}


		/// <summary>
		/// Nested settings block that is deserialized into m_skillParam.
		/// </summary>
		[Serializable]
		public class BuildingsSkillParam
		{
			[SerializableField(
				"time",
				"効果時間"
			)]
			protected ScalableTimeSpan m_time;
			public ScalableTimeSpan time{get {return this.m_time;}}

			[SerializableField(
				"effects",
				"アセットバンドルファイル名"
			)]
			protected List<TranslateModel> m_effects;

			/// <summary>
			/// Each read projects every TranslateModel's Value into a new list, so callers can
			/// change it without touching m_effects; if m_effects is null, Select throws.
			/// </summary>
			public List<string> effects
			{
				get {
					return this.m_effects.Select(x=>x.Value).ToList();
				}
			}
		}
		[SerializableField(
			"skillParam", 
			"アクティブスキルパラメーター"
		)]
		protected TakeSilenceActiveSkill.BuildingsSkillParam m_skillParam;
		public TakeSilenceActiveSkill.BuildingsSkillParam skillParam{get{ return this.m_skillParam;}}

		/// <summary>
		/// Effect names come from skillParam, so a null m_skillParam fails here.
		/// </summary>
		public override List<string> GetEffects ()
		{
			return this.skillParam.effects;
		}

		/// <summary>
		/// Follows the same PriceCheck pattern as the boost skills, with TakeSilenceSkillAction as
		/// the deferred action.
		/// </summary>
		public override void Invoke (UserModel user, BuildingModel building)
		{
			PriceCheck (user, building, ()=>{
				user.TakeSilenceSkillAction(building);
			}, building.PrepareActiveSkill);
			
		}

	}
}
