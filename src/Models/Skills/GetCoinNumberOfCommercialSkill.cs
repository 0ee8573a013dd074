/*
 * Defines a TargetBuildingActiveSkill variant whose effect calls
 * UserModel.GetCoinNumberOfCommercial on the building once PriceCheck runs its first delegate. It
 * reads its parameter as TargetBuildingActiveSkill.BuildingSkillParam. It overrides
 * skillTargetType to NONE, replacing the targeting type inherited from that base.
 */
using System.Collections.Generic;

using President.Models.Defs;
using Dic = System.Collections.Generic.Dictionary<string, object>;

namespace President.Models.Skills
{
	[SubClass (SkillType.GET_COIN_NUMBER_OF_COMMERCIAL)]
	[StaticSerializable]
	public class GetCoinNumberOfCommercialSkill: TargetBuildingActiveSkill, IStaticSerializable{
		static DicKey __m_skillParam = new DicKey ("skillParam");
		static DicKey __m_DescDef = new DicKey ("skillId");
		static DicKey __m_coolTime = new DicKey ("coolTime");
		static DicKey __m_price = new DicKey ("price");
		static DicKey __m_coefficient = new DicKey ("coefficient");
		static DicKey __m_description = new DicKey ("description");
		static DicKey __m_enabledSceneType = new DicKey ("enabledSceneType");
		void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic){
			// skillParam, skillId and coolTime are required keys read through the node that Push
			// returns. The Pop after each one puts the cursor back on the skill's node before the
			// next key.
			IDeserializationRoot node = dic.Push (__m_skillParam);
			m_skillParam = (TargetBuildingActiveSkill.BuildingSkillParam)ObjSerializer.DeserializeImpl (ctx, typeof(TargetBuildingActiveSkill.BuildingSkillParam), node);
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
			// enabledSceneType is parsed as a SkillInvokeSceneType enum value and is left
			// unassigned when the key is missing.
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
		/// building.PrepareActiveSkill is passed to PriceCheck as the second callback, alongside
		/// the effect delegate.
		/// </summary>
		public override void Invoke(UserModel user, BuildingModel building){
			PriceCheck(user, building, delegate{
				user.GetCoinNumberOfCommercial(building);
			}, building.PrepareActiveSkill);
		}
	}
}
