/*
 * Defines a skill that grants coins based on the invoker's people count and serves as the base
 * class for CollectTaxSkill. GetCollectableCoins is the virtual hook that gives the amount, and
 * IsInvocable refuses the skill when that amount is not positive. Invoke goes through PriceCheck
 * to UserModel.GetCoinTotalPeople, and the description inserts the parameter value into the
 * definition's template.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Skills {
	[SubClass (SkillType.GET_COIN_TOTAL_PEOPLE)]
	[StaticSerializable]
	public class GetCoinTotalPeopleSkill: DefalutBuildingActiveSkill, IStaticSerializable {

		static DicKey __m_skillParam = new DicKey ("skillParam");
		static DicKey __m_DescDef = new DicKey ("skillId");
		static DicKey __m_coolTime = new DicKey ("coolTime");
		static DicKey __m_price = new DicKey ("price");
		static DicKey __m_coefficient = new DicKey ("coefficient");
		static DicKey __m_description = new DicKey ("description");
		static DicKey __m_enabledSceneType = new DicKey ("enabledSceneType");
		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic){
			IDeserializationRoot node = dic.Push (__m_skillParam);
			m_skillParam = (BuildingActiveSkill.SkillParam)ObjSerializer.DeserializeImpl (ctx, typeof(BuildingActiveSkill.SkillParam), node);
			dic.Pop ();
			node = dic.Push (__m_DescDef);
			m_DescDef = node != null && !node.isNull ? new Def<ActiveSkillDef>.Ref (new XorInt (System.Convert.ToInt32 (node.intValue), ctx)) : null;
			dic.Pop ();
			node = dic.Push (__m_coolTime);
			m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable (ctx, typeof(ScalableTimeSpan), node);
			dic.Pop ();
			if(dic.TryPush (__m_price)){
				m_price = (PriceModel)ObjSerializer.DeserializeImpl (ctx, typeof(PriceModel), dic);
				dic.Pop ();
			}
			if(dic.TryPush (__m_coefficient)){
				m_coefficient = new XorFloat (dic.floatValue, ctx);
				dic.Pop ();
			}
			if(dic.TryPush (__m_description)){
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable (ctx, typeof(TranslateModel), dic);
				dic.Pop ();
			}
			if(dic.TryPush (__m_enabledSceneType)){
				m_enabledSceneType = (SkillInvokeSceneType)ObjSerializer.DeserializeEnum (ctx, typeof(SkillInvokeSceneType), dic);
				dic.Pop ();
			}
		}

		override protected string GetDescription ()
		{
			return string.Format(descDef.description,skillParam.value);
		}

		public override SkillTargetType skillTargetType{
			get{
				return SkillTargetType.NONE;
			}
		}
		public override void Invoke(UserModel user, BuildingModel building){
			PriceCheck(user, building, delegate{
				user.GetCoinTotalPeople(building);
			}, building.PrepareActiveSkill);
		}
		/// <summary>
		/// Subclasses replace the amount source here, and IsInvocable picks up the change without
		/// being overridden again.
		/// </summary>
		public virtual long GetCollectableCoins(UserModel invoker){
			return invoker.population.currentPeople;
		}
		/// <summary>
		/// The amount check comes first and short-circuits. With 0 people the base rule is never
		/// consulted; with 50 it is, and its result decides.
		/// </summary>
		public override bool IsInvocable (UserModel invoker, BuildingModel building)
		{
			return GetCollectableCoins (invoker) > 0 && base.IsInvocable (invoker, building);
		}
		/// <summary>
		/// Reports true even though skillTargetType is NONE.
		/// </summary>
		public override bool isEffectCoinFromTargetBuildings{
			get{
				return true;
			}
		}
	}

}
