/*
 * Defines a tax-collection skill as a variant of GetCoinTotalPeopleSkill. It keeps the inherited
 * invocability rule but swaps both the amount source and the effect. Invoke goes through
 * PriceCheck to UserModel.CollectTax, and GetCollectableCoins reports the invoker's current people
 * count as the collectable amount.
 */
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;


namespace President.Models.Skills
{
	[StaticSerializable]
	[SubClass (SkillType.COLLECT_TAX)]
	public class CollectTaxSkill: GetCoinTotalPeopleSkill, IStaticSerializable {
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
		/// <summary>
		/// CollectTax runs only when PriceCheck calls the first delegate; PrepareActiveSkill is
		/// handed over as the other callback.
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building){
			PriceCheck(user, building, delegate{
				user.CollectTax(building);
			}, building.PrepareActiveSkill);
		}
		/// <summary>
		/// The inherited IsInvocable requires this value to be above zero, so this override also
		/// decides invocability. With GetCurrentPeople returning 0 the skill cannot be invoked;
		/// with 120 the base checks still run.
		/// </summary>
		public override long GetCollectableCoins(UserModel invoker){
			return invoker.GetCurrentPeople();
		}
	}
}
