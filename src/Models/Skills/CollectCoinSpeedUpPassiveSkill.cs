/*
 * Reads the fixed-value coin-collection-speed-up passive skill from a deserialization tree;
 * SubClass ties it to COLLECT_COIN_SPEED_UP. Fields are read in a fixed order: skillParam, level,
 * skillId, condition, effectedBuildingType, then description, each inside its own Push/Pop pair.
 */
using System;
using President.Models.Defs;

namespace President.Models.Skills
{
	/// <summary>
	/// 建物のコイン回収速度アップパッシブスキル（固定値）
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.COLLECT_COIN_SPEED_UP)]
	public class CollectCoinSpeedUpPassiveSkill : CollectCoinSpeedPassiveSkill, IStaticSerializable {

		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic) {
			IDeserializationRoot node = dic.Push(__m_skillParam);
			m_skillParam = (SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(SkillParam), node);
			dic.Pop();

			if (dic.TryPush(__m_level)) {
				m_level = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}

			node = dic.Push(__m_DescDef);
			m_DescDef = (node != null && !node.isNull) ? new Def<PassiveSkillDef>.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
			dic.Pop();

			// condition is read through DeserializeObject from the node that Push returns.
			node = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), node);
			dic.Pop();

			// The enum comes back as an object and is unboxed to int before the cast to
			// EffectedBuildingType. It is read from dic after TryPush, not from a stored node.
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
