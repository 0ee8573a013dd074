/*
 * Reads a fixed-value coin-collection-speed-down passive skill out of a deserialization tree, one
 * field at a time, using the static keys below to step into each child node. Its field layout and
 * read order match the other collect-coin-speed skill types. Only the PassiveSkillType value given
 * to SubClass differs.
 */
using System;
using President.Models.Defs;

namespace President.Models.Skills
{
	/// <summary>
	/// 建物のコイン回収速度ダウンパッシブスキル（固定値）
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.COLLECT_COIN_SPEED_DOWN)]
	public class CollectCoinSpeedDownPassiveSkill : CollectCoinSpeedPassiveSkill, IStaticSerializable {

		/// <summary>
		/// These static keys name the child nodes that Deserialize reads. The key for m_DescDef is
		/// the string "skillId", not the field's own name.
		/// </summary>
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

			// level, effectedBuildingType and description are read only when TryPush finds their
			// key, so a missing key leaves that field unchanged.
			if (dic.TryPush(__m_level)) {
				m_level = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}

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
