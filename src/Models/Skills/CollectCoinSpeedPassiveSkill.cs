/*
 * Declares the shared base for the coin-collection-speed passive skills, plus the percent-up
 * variant. The base holds the serialized SkillParam and exposes it through the skillParam
 * override. Each concrete subclass fills that field in its explicit
 * IStaticSerializable.Deserialize. Deserialize walks the tree with Push or TryPush and a matching
 * Pop, so every step hands the cursor back at the same level for the next key to resolve.
 */
using President.Models.Defs;
using System;

namespace President.Models.Skills {
	/// <summary>
	/// 建物のコイン回収速度アップ / ダウンパッシブスキル
	/// </summary>
	public abstract class CollectCoinSpeedPassiveSkill : BuildingPassiveSkill {

		// パッシブスキルパラメーター
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam = null;
		/// <summary>
		/// Returns whatever Deserialize stored; the field starts as null until then.
		/// </summary>
		public override SkillParam skillParam { get { return m_skillParam; } }
	}

	/// <summary>
	/// 建物のコイン回収速度アップパッシブスキル
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.COLLECT_COIN_SPEED_PERSENT_UP)]
	public class CollectCoinSpeedPersentUpPassiveSkill : CollectCoinSpeedPassiveSkill, IStaticSerializable {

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
			// A missing or null skillId node gives a null reference instead of a Def ref.
			// Otherwise the integer is passed through Convert.ToInt32 and wrapped in an XorInt
			// built with ctx.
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
