/*
 * Defines a timed building skill whose effect calls UserModel.ContractMerchant on the building.
 * Deserialize reads its parameter as TimeBuildingActiveSkill.TimeSkillParam, not the plain
 * SkillParam, then reads the shared description, cool-time, price, coefficient and scene-type
 * fields.
 */
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Skills
{
	[StaticSerializable]
	[SubClass (SkillType.COLLECT_COIN_COMMERCIAL_LOGOUT)]
	public class CollectCoinWhileLogout:TimeBuildingActiveSkill, IStaticSerializable
	{
		static DicKey __m_skillParam = new DicKey ("skillParam");
		static DicKey __m_DescDef = new DicKey ("skillId");
		static DicKey __m_coolTime = new DicKey ("coolTime");
		static DicKey __m_price = new DicKey ("price");
		static DicKey __m_coefficient = new DicKey ("coefficient");
		static DicKey __m_description = new DicKey ("description");
		static DicKey __m_enabledSceneType = new DicKey ("enabledSceneType");
		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic){
			IDeserializationRoot node = dic.Push (__m_skillParam);
			// The skillParam key is required: it is read through the node that Push returns. The
			// optional keys below are instead read from dic after TryPush succeeds.
			m_skillParam = (TimeBuildingActiveSkill.TimeSkillParam)ObjSerializer.DeserializeImpl (ctx, typeof(TimeBuildingActiveSkill.TimeSkillParam), node);
			dic.Pop ();
			node = dic.Push (__m_DescDef);
			m_DescDef = node != null && !node.isNull ? new Def<ActiveSkillDef>.Ref (new XorInt (System.Convert.ToInt32 (node.intValue), ctx)) : null;
			dic.Pop ();
			node = dic.Push (__m_coolTime);
			m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable (ctx, typeof(ScalableTimeSpan), node);
			dic.Pop ();
			// When price is absent, m_price is not assigned here and keeps whatever value it held
			// before.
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
		/// The contract happens only if PriceCheck runs the first delegate;
		/// building.PrepareActiveSkill is passed as its second callback.
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building){
			PriceCheck (user, building, delegate {
				user.ContractMerchant(building);
			}, building.PrepareActiveSkill);
		}
	}
}
