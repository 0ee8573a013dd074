/*
 * Provides a placeholder passive skill tagged DUMMY through SubClass; its summary describes it as
 * the skill used for unimplemented passive skills. It derives directly from BuildingPassiveSkill
 * rather than the coin-speed base, so it declares its own m_skillParam and skillParam override.
 * Its Deserialize still reads the same keys in the same order as the coin-speed skills.
 */
using President.Models.Defs;
using System;

namespace President.Models.Skills
{
	/// <summary>
	/// 未実装のパッシブスキル用のスキル
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.DUMMY)]
	public class DummyPassiveSkill : BuildingPassiveSkill, IStaticSerializable
	{

		/// <summary>
		/// パッシブスキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam = null;
		/// <summary>
		/// Returns null until Deserialize has assigned m_skillParam.
		/// </summary>
		public override SkillParam skillParam { get { return m_skillParam; } }

		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot node = dic.Push(__m_skillParam);
			m_skillParam = (SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(SkillParam), node);
			dic.Pop();

			// When the level key is missing, m_level keeps whatever value it held before
			// Deserialize ran.
			if (dic.TryPush(__m_level))
			{
				m_level = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}

			node = dic.Push(__m_DescDef);
			m_DescDef = (node != null && !node.isNull) ? new Def<PassiveSkillDef>.Ref(new XorInt(Convert.ToInt32(node.intValue), ctx)) : null;
			dic.Pop();

			node = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), node);
			dic.Pop();

			if (dic.TryPush(__m_effectedBuildingType))
			{
				m_effectedBuildingType = (EffectedBuildingType)(int)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), dic);
				dic.Pop();
			}

			// Pop sits inside the branch so that it matches only a successful TryPush.
			if (dic.TryPush(__m_description))
			{
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic);
				dic.Pop();
			}
		}
	}
}
