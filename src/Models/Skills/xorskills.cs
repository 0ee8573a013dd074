/*
 * Defines building passive skills that unlock active skills, set an active skill's cool time, or
 * change how many people can be sent, along with hand-written readers that fill their fields from
 * a serialized dictionary. Each serializable class implements IStaticSerializable.Deserialize,
 * which walks the same six keys in the same order and pairs every Push, and every successful
 * TryPush, with a Pop so the reader returns to the skill's own level. The four people-sending
 * skills share one parameter field through SendPeoplePassiveSkill. They differ only in how
 * ManipulatePeopleSupply folds skillParam.value into the count or the rate that the caller passes
 * by ref.
 */
using System;
using President.Models;
using President.Models.Defs;

namespace President.Models.Skills
{
    /// <summary>
    /// Marked for static serialization and tagged with RELEASE_ACTIVE_SKILL through SubClass; it
    /// declares its own skillParam field instead of sharing the one in SendPeoplePassiveSkill.
    /// </summary>
    [StaticSerializable]
	[SubClass(PassiveSkillType.RELEASE_ACTIVE_SKILL)]
	/// <summary>
	/// アクティブスキルを解放する建物パッシブスキル
	/// </summary>
	public class ReleaseActiveSkillPassiveSkill : BuildingPassiveSkill, IStaticSerializable
	{
		/// <summary>
		/// パッシブスキルのパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected BuildingPassiveSkill.SkillParam m_skillParam;
		/// <summary>
		///</summary>
		/// パッシブスキルのパラメーターを取得する
		/// <returns>
		/// パッシブスキルのパラメーター
		/// </returns>
		public override BuildingPassiveSkill.SkillParam skillParam
		{
			get
			{
				// Returns whatever Deserialize last read from the "skillParam" key.
				return this.m_skillParam;
			}
		}
		/// <summary>
		/// Dictionary keys read by Deserialize below; the reference field m_DescDef is read from
		/// "skillId", not from a key named after the field.
		/// </summary>
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");
		/// <summary>
		/// skillParam, skillId and condition are pushed unconditionally, while level,
		/// effectedBuildingType and description are read only when TryPush finds them, so when
		/// those keys are absent the inherited fields keep their previous values.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot root = null;
			root = dic.Push(__m_skillParam);
			// The declared base type SkillParam is passed to DeserializeImpl, and the result is
			// cast back to that type.
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingPassiveSkill.SkillParam), root);
			// Each Push is matched by a Pop before the next key, so the next Push starts again
			// from the skill's own dictionary.
			dic.Pop();
			if (dic.TryPush(__m_level))
			{
				// After a successful TryPush the dictionary object itself stands on the key, so it
				// serves as the root for reading the value.
				root = dic;
				// m_level is not declared in this class, so this assigns a field inherited from a
				// base class.
				this.m_level = new XorInt(root.intValue, ctx);
				dic.Pop();
			}
			root = dic.Push(__m_DescDef);
			// If Push gives null or a node marked isNull, the reference becomes null; otherwise
			// intValue goes through Convert.ToInt32 and is wrapped with the context before the Ref
			// is built.
			m_DescDef = root != null && !root.isNull ? new Def<PassiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(root.intValue), ctx)) : null;
			// Pop runs even when the node was null, which keeps the Push and Pop calls balanced.
			dic.Pop();
			root = dic.Push(__m_condition);
			// condition goes through DeserializeObject, unlike skillParam, which goes through
			// DeserializeImpl.
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), root);
			dic.Pop();
			// The Pop sits inside the branch, so it runs only when TryPush succeeded.
			if (dic.TryPush(__m_effectedBuildingType))
			{
				root = dic;
				// The enum value is read through DeserializeEnum and then cast to
				// EffectedBuildingType.
				this.m_effectedBuildingType = (EffectedBuildingType)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), root);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				root = dic;
				// The description is read as a TranslateModel through DeserializeIObjSerializable.
				this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), root);
				dic.Pop();
			}
		}
	}
	/// <summary>
	/// Its parameter is the nested TimeSkillParam, which adds a cool time to the base skill
	/// parameter.
	/// </summary>
	[SubClass(PassiveSkillType.SET_ACTIVESKILL_COOLTIME)]
	/// <summary>
	/// アクティブスキルのクールタイムを変更する建物パッシブスキル
	/// </summary>
	public class SetActiveSkillCoolTimePassiveSkill : BuildingPassiveSkill
	{
		/// <summary>
		/// 時間を扱うスキルパラメーター
		/// </summary>
		public class TimeSkillParam : BuildingPassiveSkill.SkillParam
		{
			/// <summary>
			/// 設定する時間
			/// </summary>
			[SerializableField("time", "セットするクールタイム")]
			protected ScalableTimeSpan m_time;
			/// <summary>
			/// </summary>
			/// 時間を扱うスキルパラメーターがもつクールタイムを取得する
			/// <returns>
			/// 時間を扱うスキルパラメーターがもつクールタイム
			/// </returns>
			public ScalableTimeSpan coolTime
			{
				get
				{
					// Returns the value stored under the serialized key "time", which this
					// property exposes under the name coolTime.
					return this.m_time;
				}
			}
		}
		/// <summary>
		/// パッシブスキルのパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected SetActiveSkillCoolTimePassiveSkill.TimeSkillParam m_skillParam;
		/// <summary>
		/// </summary>
		/// パッシブスキルのパラメーターを取得する
		/// <returns>
		/// パッシブスキルのパラメーター
		/// </returns>
		public override BuildingPassiveSkill.SkillParam skillParam
		{
			get
			{
				// Returns the TimeSkillParam-typed field as the base SkillParam, so a caller that
				// needs coolTime must cast the result back to TimeSkillParam.
				return this.m_skillParam;
			}
		}
	}
	/// <summary>
	/// 派遣可能人数に影響を与える建物パッシブスキル
	/// 人数にManipulatePeopleSupplyでのみ効果をおよぼす
	/// </summary>
	public abstract class SendPeoplePassiveSkill : BuildingPassiveSkill
	{
		/// <summary>
		/// パッシブスキルのパラメーター
		/// </summary>
		[SerializableField("skillParam", "パッシブスキルパラメーター")]
		protected BuildingPassiveSkill.SkillParam m_skillParam;
		/// <summary>
		/// </summary>
		/// パッシブスキルのパラメーターを取得する
		/// <returns>
		/// パッシブスキルのパラメーター
		/// </returns>
		public override BuildingPassiveSkill.SkillParam skillParam
		{
			get
			{
				// All four people-sending subclasses below read their value through this getter in
				// ManipulatePeopleSupply.
				return this.m_skillParam;
			}
		}
	}
	/// <summary>
	/// Tagged with SEND_PEOPLE_PERSENT_UP; it changes only the rate argument and leaves the
	/// absolute count untouched.
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.SEND_PEOPLE_PERSENT_UP)]
	/// <summary>
	/// 基本人数に、Skillの値をパーセント換算に加算するパッシブスキル
	/// </summary>
	public class SendPeoplePersentUpPassiveSkill : SendPeoplePassiveSkill, IStaticSerializable
	{
		/// <summary>
		/// Each serializable class declares its own copy of these static keys, with the same names.
		/// </summary>
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot root = null;
			root = dic.Push(__m_skillParam);
			// This fills the m_skillParam field declared in SendPeoplePassiveSkill.
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingPassiveSkill.SkillParam), root);
			dic.Pop();
			if (dic.TryPush(__m_level))
			{
				root = dic;
				this.m_level = new XorInt(root.intValue, ctx);
				dic.Pop();
			}
			root = dic.Push(__m_DescDef);
			// The skillId handling matches the other classes: a null or isNull node leaves
			// m_DescDef null.
			m_DescDef = root != null && !root.isNull ? new Def<PassiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(root.intValue), ctx)) : null;
			dic.Pop();
			root = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), root);
			dic.Pop();
			if (dic.TryPush(__m_effectedBuildingType))
			{
				root = dic;
				this.m_effectedBuildingType = (EffectedBuildingType)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), root);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				root = dic;
				this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), root);
				dic.Pop();
			}
		}
		/// <summary>
		/// ManipulatePeopleSupplyで出た値を操作
		/// </summary>
		public override void ManipulatePeopleSupply(ref long changedValue, ref float changedValueRate)
		{
			// Adds the raw float value to the rate without scaling; for example, a rate of 0 and a
			// value of 10 give 10, so any conversion to a percentage happens outside this method.
			changedValueRate += this.skillParam.value;
		}
	}
	/// <summary>
	/// Tagged with SEND_PEOPLE_PERSENT_DOWN; it reads the same keys as the PERSENT_UP skill and
	/// differs only in the sign of its change.
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.SEND_PEOPLE_PERSENT_DOWN)]
	/// <summary>
	/// 基本人数から、Skillの値をパーセント換算で減算するパッシブスキル
	/// </summary>
	public class SendPeoplePersentDownPassiveSkill : SendPeoplePassiveSkill, IStaticSerializable
	{
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot root = null;
			root = dic.Push(__m_skillParam);
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingPassiveSkill.SkillParam), root);
			dic.Pop();
			// level stays at its previous value when the key is absent.
			if (dic.TryPush(__m_level))
			{
				root = dic;
				this.m_level = new XorInt(root.intValue, ctx);
				dic.Pop();
			}
			root = dic.Push(__m_DescDef);
			m_DescDef = root != null && !root.isNull ? new Def<PassiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(root.intValue), ctx)) : null;
			dic.Pop();
			root = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), root);
			dic.Pop();
			if (dic.TryPush(__m_effectedBuildingType))
			{
				root = dic;
				this.m_effectedBuildingType = (EffectedBuildingType)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), root);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				root = dic;
				this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), root);
				dic.Pop();
			}
		}
		/// <summary>
		/// ManipulatePeopleSupplyで出た値を操作
		/// </summary>
		public override void ManipulatePeopleSupply(ref long changedValue, ref float changedValueRate)
		{
			// The reverse of the PERSENT_UP skill: a value of 10 takes a rate of 10 down to 0, and
			// nothing here keeps the rate from going below zero.
			changedValueRate -= this.skillParam.value;
		}
	}
	/// <summary>
	/// Tagged with SEND_PEOPLE_UP; it changes the absolute count, not the rate.
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.SEND_PEOPLE_UP)]
	/// <summary>
	/// 基本人数から、Skillの値を加算するパッシブスキル
	/// </summary>
	public class SendPeopleUpPassiveSkill : SendPeoplePassiveSkill, IStaticSerializable
	{
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot root = null;
			// The parameter type is the base SkillParam, so only its value member is used below.
			root = dic.Push(__m_skillParam);
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingPassiveSkill.SkillParam), root);
			dic.Pop();
			if (dic.TryPush(__m_level))
			{
				root = dic;
				this.m_level = new XorInt(root.intValue, ctx);
				dic.Pop();
			}
			root = dic.Push(__m_DescDef);
			// The skillId is read the same way as in the other classes, giving null for a null or
			// isNull node.
			m_DescDef = root != null && !root.isNull ? new Def<PassiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(root.intValue), ctx)) : null;
			dic.Pop();
			root = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), root);
			dic.Pop();
			if (dic.TryPush(__m_effectedBuildingType))
			{
				root = dic;
				this.m_effectedBuildingType = (EffectedBuildingType)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), root);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				root = dic;
				this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), root);
				dic.Pop();
			}
		}
		/// <summary>
		/// ManipulatePeopleSupplyで出た値を操作
		/// </summary>
		public override void ManipulatePeopleSupply(ref long changedValue, ref float changedValueRate)
		{
			// The cast to int truncates toward zero before the value widens to long: a value of
			// 2.9 adds 2, so a count of 100 becomes 102.
			changedValue += (int)this.skillParam.value;
		}
	}
	/// <summary>
	/// Tagged with SEND_PEOPLE_DOWN; it is the subtracting counterpart of SendPeopleUpPassiveSkill.
	/// </summary>
	[StaticSerializable]
	[SubClass(PassiveSkillType.SEND_PEOPLE_DOWN)]
	/// <summary>
	/// 基本人数から、Skillの値を減算するパッシブスキル
	/// </summary>
	public class SendPeopleDownPassiveSkill : SendPeoplePassiveSkill, IStaticSerializable
	{
		private static DicKey __m_skillParam = new DicKey("skillParam");
		private static DicKey __m_level = new DicKey("level");
		private static DicKey __m_DescDef = new DicKey("skillId");
		private static DicKey __m_condition = new DicKey("condition");
		private static DicKey __m_effectedBuildingType = new DicKey("effectedBuildingType");
		private static DicKey __m_description = new DicKey("description");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot root = null;
			root = dic.Push(__m_skillParam);
			// The read order is the same as in the other three people-sending skills.
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl(ctx, typeof(BuildingPassiveSkill.SkillParam), root);
			dic.Pop();
			if (dic.TryPush(__m_level))
			{
				root = dic;
				this.m_level = new XorInt(root.intValue, ctx);
				dic.Pop();
			}
			root = dic.Push(__m_DescDef);
			// The Pop after skillId runs whether or not a reference was built.
			m_DescDef = root != null && !root.isNull ? new Def<PassiveSkillDef>.Ref(new XorInt(System.Convert.ToInt32(root.intValue), ctx)) : null;
			dic.Pop();
			root = dic.Push(__m_condition);
			m_condition = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), root);
			dic.Pop();
			if (dic.TryPush(__m_effectedBuildingType))
			{
				root = dic;
				this.m_effectedBuildingType = (EffectedBuildingType)ObjSerializer.DeserializeEnum(ctx, typeof(EffectedBuildingType), root);
				dic.Pop();
			}
			if (dic.TryPush(__m_description))
			{
				root = dic;
				this.m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), root);
				dic.Pop();
			}
		}
		/// <summary>
		/// ManipulatePeopleSupplyで出た値を操作
		/// </summary>
		public override void ManipulatePeopleSupply(ref long changedValue, ref float changedValueRate)
		{
			// Uses the same truncation as the SEND_PEOPLE_UP skill: a value of 2.9 subtracts 2, so
			// 100 becomes 98, and no lower bound is applied here.
			changedValue -= (int)this.skillParam.value;
		}
	}
}
