/*
 * Defines a building skill whose effect calls UserModel.GetCoinActiveSkill on the building after
 * PriceCheck. It targets no building (skillTargetType NONE), yet reports that it affects coin from
 * target buildings. Its description is built by inserting the parameter value into the
 * definition's template text.
 */
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Skills
{
	[StaticSerializable]
	[SubClass (SkillType.GET_COIN_BASE_BUILDING_RANK)]

	public class GetCoinActiveSkill: DefalutBuildingActiveSkill, IStaticSerializable{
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
			// TryPush returns false for an absent key, and then no Pop is issued, which keeps Push
			// and Pop balanced.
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
			// skillParam.value fills the {0} placeholder of descDef.description. For example, a
			// template "Coins x{0}" with a value of 1.5 yields "Coins x1.5".
			return string.Format(descDef.description, skillParam.value);
		}
		public override SkillTargetType skillTargetType{
			get{
				return SkillTargetType.NONE;
			}
		}
		public override void Invoke(UserModel user, BuildingModel building){
			PriceCheck(user, building, delegate{
				user.GetCoinActiveSkill(building);
			}, building.PrepareActiveSkill);
		}
		/// <summary>
		/// Returns true even though skillTargetType is NONE; the two properties are set
		/// independently.
		/// </summary>
		public override bool isEffectCoinFromTargetBuildings{
			get{
				return true;
			}
		}
	}
}
