/*
 * Reads the percent-based coin-collection-speed-down passive skill from a deserialization tree;
 * SubClass registers it under COLLECT_COIN_SPEED_PERSENT_DOWN. skillParam, skillId and condition
 * are entered with Push unconditionally, while the other keys are entered with TryPush. Each entry
 * is matched by one Pop.
 */
using System;
using President.Models.Defs;

namespace President.Models.Skills
{
	/// <summary>
	/// 建物のコイン回収速度ダウンパッシブスキル
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.COLLECT_COIN_SPEED_PERSENT_DOWN)]
	public class CollectCoinSpeedPersentDownPassiveSkill : CollectCoinSpeedPassiveSkill, IStaticSerializable {

		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			// skillParam is entered with a plain Push and read through DeserializeImpl from the
			// node that Push returns.
			IDeserializationRoot node = dic.Push(__m_skillParam);
			m_skillParam = (SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(SkillParam), node);
			dic.Pop();

			if (dic.TryPush(__m_level)) {
				m_level = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}

			// Unlike the TryPush keys, skillId is pushed without a check, and the returned node is
			// then tested for null or isNull before it is used.
			node = dic.Push(__m_DescDef);
			m_DescDef = (node != null && !node.isNull) ? new Def<PassiveSkillDef>.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
			dic.Pop();

			node = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), node);
			dic.Pop();

			if (dic.TryPush(__m_effectedBuildingType)) {
				m_effectedBuildingType = (EffectedBuildingType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), dic);
				dic.Pop();
			}

			if (dic.TryPush(__m_description)) {
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic);
				dic.Pop();
			}
		}
	}
}
