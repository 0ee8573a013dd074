/*
 * Two passive skills for buildings that change a facility's effect range. The abstract base
 * supplies a default parameter. The concrete skill fills its own parameter, level, definition
 * reference, condition, affected building type and description from a serialized dictionary. It
 * then uses that parameter to set a facility's range.
 */
using System;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	/// <summary>
	/// 施設拡張恒常スキル
	/// </summary>
	public abstract class ExtendPassiveSkill : BuildingPassiveSkill
	{
		protected ExtendPassiveSkill ()
		{
		}
		/// <summary>
		/// スキルパラメーター
		/// </summary>
		/// <value>The skill parameter.</value>
		override public SkillParam skillParam {
			// A fresh SkillParam is built on each read, so changes made to the returned object are
			// not kept.
			get{ return new SkillParam(); }
		}
	}

	/// <summary>
	/// 射程距離増加
	/// </summary>
	[SubClass(PassiveSkillType.EFFECT_RANGE_EXTEND), StaticSerializable]
	public class EffectRangeExtendPassiveSkill : ExtendPassiveSkill,IStaticSerializable
	{

		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SkillParam m_skillParam;

		#region IStaticSerializable implementation

		/// <summary>
		/// Static keys are shared by every instance and name the dictionary entries read during
		/// deserialization.
		/// </summary>
		private static DicKey	__m_skillParam = new DicKey("skillParam");
		private static DicKey	__m_level = new DicKey("level");
		private static DicKey	__m_DescDef = new DicKey("skillId");
		private static DicKey	__m_condition = new DicKey("condition");
		private static DicKey	__m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey	__m_description = new DicKey("description");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot _p;
			// Each Push moves the dictionary cursor into a child entry, and the matching Pop must
			// run before the next key is read.
			_p = dic.Push(__m_skillParam);
			m_skillParam =  (SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(SkillParam), _p);
			dic.Pop();
			// When TryPush succeeds, the dictionary itself now sits on the child, so it is read
			// directly and popped only inside this branch. An absent entry leaves the field
			// unchanged.
			if(dic.TryPush(__m_level)){
				_p = dic;
				m_level = new XorInt(_p.intValue, ctx);
				dic.Pop();
			}
			_p = dic.Push(__m_DescDef);
			// A missing or null skillId entry leaves the definition reference null. Otherwise the
			// integer id is wrapped in an XorInt reference.
			m_DescDef = ((_p != null) && !_p.isNull)? new Def<PassiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(_p.intValue), ctx)) : null;
			dic.Pop();
			_p = dic.Push(__m_condition);
			m_condition =  (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), _p);
			dic.Pop();
			if(dic.TryPush(__m_effectedBuildingType)){
				_p = dic;
				m_effectedBuildingType =  (EffectedBuildingType)(int) ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), _p);
				dic.Pop();
			}
			if(dic.TryPush(__m_description)){
				_p = dic;
				m_description =  (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), _p);
				dic.Pop();
			}
		}
		#endregion
		/// <summary>
		/// スキルに設定されたパラメーター
		/// </summary>
		/// <value>The skill parameter.</value>
		override public SkillParam skillParam {
			get{ return m_skillParam; }
		}
		/// <summary>
		/// 施設の射程を上昇
		/// </summary>
		/// <param name="range">Range.</param>
		override public void ManipulateEffectRange (ref int range)
		{
			// The incoming range is replaced outright, not added to, by the parameter value cast
			// to int.
			range = (int)skillParam.value;
		}
	}
}
