/*
 * Defines a TargetBuildingActiveSkill variant whose effect calls UserModel.GetCoinRangePeople on
 * the building; apart from that call it matches GetCoinNumberOfCommercialSkill. Deserialize fills
 * the shared fields, reading skillParam as TargetBuildingActiveSkill.BuildingSkillParam, and
 * skillTargetType is fixed to NONE.
 */
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Skills
{
	[StaticSerializable]
	[SubClass (SkillType.GET_COIN_RANGE_PEOPLE)]
	public class GetCoinRangePeopleSkill: TargetBuildingActiveSkill, IStaticSerializable{
		static DicKey __m_skillParam = new DicKey ("skillParam");
		static DicKey __m_DescDef = new DicKey ("skillId");
		static DicKey __m_coolTime = new DicKey ("coolTime");
		static DicKey __m_price = new DicKey ("price");
		static DicKey __m_coefficient = new DicKey ("coefficient");
		static DicKey __m_description = new DicKey ("description");
		static DicKey __m_enabledSceneType = new DicKey ("enabledSceneType");
		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic){
			IDeserializationRoot node = dic.Push (__m_skillParam);
			m_skillParam = (TargetBuildingActiveSkill.BuildingSkillParam)ObjSerializer.DeserializeImpl (ctx, typeof(TargetBuildingActiveSkill.BuildingSkillParam), node);
			dic.Pop ();
			node = dic.Push (__m_DescDef);
			// skillId is wrapped in an XorInt built with the deserialization context before it
			// becomes a Def<ActiveSkillDef>.Ref; a missing or null node gives null.
			m_DescDef = node != null && !node.isNull ? new Def<ActiveSkillDef>.Ref (new XorInt (System.Convert.ToInt32 (node.intValue), ctx)) : null;
			dic.Pop ();
			node = dic.Push (__m_coolTime);
			m_coolTime = (ScalableTimeSpan)ObjSerializer.DeserializeIObjSerializable (ctx, typeof(ScalableTimeSpan), node);
			dic.Pop ();
			if(dic.TryPush (__m_price)){
				m_price = (PriceModel)ObjSerializer.DeserializeImpl (ctx, typeof(PriceModel), dic);
				dic.Pop ();
			}
			// The coefficient is read as a float from dic after TryPush and stored as an XorFloat;
			// without the key, m_coefficient is not assigned.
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
		public override SkillTargetType skillTargetType{
			get{
				return SkillTargetType.NONE;
			}
		}
		/// <summary>
		/// GetCoinRangePeople runs only if PriceCheck invokes the delegate.
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building){
			PriceCheck(user, building, delegate{
				user.GetCoinRangePeople(building);
			}, building.PrepareActiveSkill);
		}
	}

}
