/*
 * Defines the skill registered for SkillType.AUTO_COLLECT_OTHER. Invoking it passes a call to
 * user.AutoCollectOtherSkill(building) to PriceCheck, together with building.PrepareActiveSkill.
 * Its effect list and time come from the nested BuildingsSkillParam. The hand-written Deserialize
 * fills that parameter object and the inherited skill fields from a keyed dictionary.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using President.Models.Actions;
using President.Models.Defs;
using Assets.President.Models.Actions.Staff;

namespace President.Models.Skills
{
	[SubClass(SkillType.AUTO_COLLECT_OTHER)]
	[StaticSerializable]
	public class AutoCollectOtherActiveSkill : BuildingAbilityBuildingActiveSkill, IStaticSerializable
	{
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;

		public BuildingsSkillParam skillParam
		{
			get { return m_skillParam; }
		}

		/// <summary>
		/// Delegates to the parameter object, so each call returns a freshly projected list of
		/// effect names.
		/// </summary>
		public override List<string> GetEffects()
		{
			return skillParam.effects;
		}

		protected override string GetDescription()
		{
			// The description is formatted with no arguments, so nothing is substituted into it.
			return string.Format(descDef.description
			);
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			PriceCheck(user, building, () => user.AutoCollectOtherSkill(building),
				building.PrepareActiveSkill);
		}

		/// <summary>
		/// Per-skill parameters read from the "skillParam" entry: a scalable duration plus
		/// translated asset bundle file names.
		/// </summary>
		public class BuildingsSkillParam
		{
			[SerializableField("time", "時短時間")]
			protected ScalableTimeSpan m_time;

			[SerializableField("effects", "アセットバンドルファイル名")]
			protected List<TranslateModel> m_effects;

            public ScalableTimeSpan time
            {
                get{ return m_time; }
            }

            public List<string> effects
            {
                // Projects each TranslateModel to its Value and allocates a new list on every
                // access.
                get { return m_effects.Select(x => x.Value).ToList(); }
            }

		}

		/// <summary>
		/// Dictionary keys used by Deserialize. The key for m_DescDef is "skillId", not a name
		/// matching the field.
		/// </summary>
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_coolTime = new DicKey("coolTime");
		private static DicKey __m_price = new DicKey("price");
		private static DicKey __m_coefficient = new DicKey("coefficient");
		private static DicKey __m_description = new DicKey("description");
		private static DicKey __m_enabledSceneType = new DicKey("enabledSceneType");

		/// <summary>
		/// Reads skillParam, skillId and coolTime with Push, so those keys are always entered.
		/// Price, coefficient, description and enabledSceneType are read only when TryPush finds
		/// them, so an absent key leaves that field's current value in place.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot __self = null;
			__self = dic.Push(__m_skillParam);
			m_skillParam = (AutoCollectOtherActiveSkill.BuildingsSkillParam) ObjSerializer.DeserializeImpl(ctx, typeof(AutoCollectOtherActiveSkill.BuildingsSkillParam), __self);
			dic.Pop();
			__self = dic.Push(__m_DescDef);
			// A missing or null skillId gives a null definition reference. Otherwise the integer
			// is wrapped in an XorInt bound to ctx before it is turned into a Def reference.
			m_DescDef = __self != null && !__self.isNull ? new Def<ActiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(__self.intValue), ctx)) : null;
			dic.Pop();
			__self = dic.Push(__m_coolTime);
			m_coolTime = (ScalableTimeSpan) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(ScalableTimeSpan), __self);
			dic.Pop();
			if (dic.TryPush(__m_price))
			{
				__self = dic;
				m_price = (PriceModel) ObjSerializer.DeserializeImpl(ctx, typeof(PriceModel), __self);
				dic.Pop();
			}
			if (dic.TryPush(__m_coefficient))
			{
				__self = dic;
				m_coefficient = new XorFloat(__self.floatValue, ctx);
				dic.Pop();
			}

			if (dic.TryPush(__m_description))
			{
				__self = dic;
				m_description = (TranslateModel) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), __self);
				dic.Pop();
			}

			if (dic.TryPush(__m_enabledSceneType))
			{
				__self = dic;
				m_enabledSceneType = (President.Models.Defs.SkillInvokeSceneType) (int) ObjSerializer.DeserializeEnum(ctx, typeof(President.Models.Defs.SkillInvokeSceneType), __self);
				dic.Pop();
			}
		}
	}
}
