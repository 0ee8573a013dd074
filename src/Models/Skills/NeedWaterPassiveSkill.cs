/*
 * Mirrors the electricity-need skills for water. A generic base over ChangeParamPassiveSkill<T>
 * has four serializable subclasses, each tagged with its own PassiveSkillType through SubClass,
 * with T set to PercentUp, PercentDown, ValueUp or ValueDown. Each subclass holds its own six
 * static keys and a Deserialize that assigns inherited fields in one order. Each read is bracketed
 * by a push into the child node and a Pop back to the skill's node, which keeps the parent
 * position for the next lookup. level, effectedBuildingType and description are optional, while
 * the other three keys are pushed directly.
 */
using President.Models.Defs;
using System;

namespace President.Models.Skills
{
	/// <summary>
	/// T, constrained to a struct implementing IParamType, is the only generic difference between
	/// the subclasses. INeedWaterPassiveSkill marks the whole family.
	/// </summary>
	public class NeedWaterPassiveSkill<T> : ChangeParamPassiveSkill<T>, IChangeParamPassiveSkill, INeedWaterPassiveSkill
	   where T : struct, IParamType
	{
		public NeedWaterPassiveSkill()
		{
		}
	}

	/// <summary>
	/// Registered under NEED_WATER_PERSENT_UP with PercentUp as T. The explicit interface
	/// implementation keeps Deserialize off the public surface of the class.
	/// </summary>
	[StaticSerializable]
	[SubClass( PassiveSkillType.NEED_WATER_PERSENT_UP )]
	public class NeedWaterPersentUpPassiveSkill : NeedWaterPassiveSkill<PercentUp>, IStaticSerializable
	{
		public NeedWaterPersentUpPassiveSkill()
		{
		}

		/// <summary>
		/// These strings are matched against the dictionary entries. Being static, each key object
		/// is shared by all instances of this class.
		/// </summary>
		private static DicKey s_skillParamKey = new DicKey( "skillParam" );
		private static DicKey s_levelKey = new DicKey( "level" );
		private static DicKey s_descDefKey = new DicKey( "skillId" );
		private static DicKey s_conditionKey = new DicKey( "condition" );
		private static DicKey s_effectedBuildingTypeKey = new DicKey( "effectedBuildingType" );
		private static DicKey s_descriptionKey = new DicKey( "description" );

		/// <summary>
		/// Writes straight into inherited fields and returns nothing. Optional keys that are absent
		/// leave their fields untouched.
		/// </summary>
		void IStaticSerializable.Deserialize( SerializationContext ctx, IDeserializationRoot dic )
		{
			// Pushed without a presence check, so the skillParam entry is expected to exist.
			// DeserializeImpl turns it into a BuildingPassiveSkill.SkillParam.
			IDeserializationRoot node = dic.Push( s_skillParamKey );
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl( ctx, typeof( BuildingPassiveSkill.SkillParam ), node );
			dic.Pop();

			// When level is absent, TryPush fails, neither m_level nor the position in dic
			// changes, and the matching Pop is skipped.
			if( dic.TryPush( s_levelKey ) )
			{
				m_level = new XorInt( dic.intValue, ctx );
				dic.Pop();
			}

			node = dic.Push( s_descDefKey );
			// The null check covers both a missing node and one holding null, and either case
			// yields a null m_DescDef. A number such as 12 becomes a Ref over an XorInt of 12
			// built with the context.
			if( node != null && !node.isNull )
			{
				m_DescDef = new Def<PassiveSkillDef>.Ref( new XorInt( Convert.ToInt32( node.intValue ), ctx ) );
			}
			else
			{
				m_DescDef = null;
			}
			dic.Pop();

			node = dic.Push( s_conditionKey );
			// The condition comes from DeserializeObject, a different entry point from the one
			// used for skillParam.
			m_condition = (Condition)ObjSerializer.DeserializeObject( ctx, typeof( Condition ), node );
			dic.Pop();

			if( dic.TryPush( s_effectedBuildingTypeKey ) )
			{
				// dic, now positioned on the effectedBuildingType node, goes to DeserializeEnum.
				// The result is unboxed through int into the enum.
				m_effectedBuildingType = (EffectedBuildingType)(int)ObjSerializer.DeserializeEnum( ctx, typeof( EffectedBuildingType ), dic );
				dic.Pop();
			}

			// The optional description is read last as a TranslateModel.
			if( dic.TryPush( s_descriptionKey ) )
			{
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable( ctx, typeof( TranslateModel ), dic );
				dic.Pop();
			}
		}
	}

	/// <summary>
	/// PercentDown as T under NEED_WATER_PERSENT_DOWN, with the same keys and read order.
	/// </summary>
	[StaticSerializable]
	[SubClass( PassiveSkillType.NEED_WATER_PERSENT_DOWN )]
	public class NeedWaterPersentDownPassiveSkill : NeedWaterPassiveSkill<PercentDown>, IStaticSerializable
	{
		public NeedWaterPersentDownPassiveSkill()
		{
		}

		private static DicKey s_skillParamKey = new DicKey( "skillParam" );
		private static DicKey s_levelKey = new DicKey( "level" );
		private static DicKey s_descDefKey = new DicKey( "skillId" );
		private static DicKey s_conditionKey = new DicKey( "condition" );
		private static DicKey s_effectedBuildingTypeKey = new DicKey( "effectedBuildingType" );
		private static DicKey s_descriptionKey = new DicKey( "description" );

		void IStaticSerializable.Deserialize( SerializationContext ctx, IDeserializationRoot dic )
		{
			IDeserializationRoot node = dic.Push( s_skillParamKey );
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl( ctx, typeof( BuildingPassiveSkill.SkillParam ), node );
			dic.Pop();

			if( dic.TryPush( s_levelKey ) )
			{
				m_level = new XorInt( dic.intValue, ctx );
				dic.Pop();
			}

			node = dic.Push( s_descDefKey );
			if( node != null && !node.isNull )
			{
				m_DescDef = new Def<PassiveSkillDef>.Ref( new XorInt( Convert.ToInt32( node.intValue ), ctx ) );
			}
			else
			{
				m_DescDef = null;
			}
			dic.Pop();

			node = dic.Push( s_conditionKey );
			m_condition = (Condition)ObjSerializer.DeserializeObject( ctx, typeof( Condition ), node );
			dic.Pop();

			if( dic.TryPush( s_effectedBuildingTypeKey ) )
			{
				m_effectedBuildingType = (EffectedBuildingType)(int)ObjSerializer.DeserializeEnum( ctx, typeof( EffectedBuildingType ), dic );
				dic.Pop();
			}

			if( dic.TryPush( s_descriptionKey ) )
			{
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable( ctx, typeof( TranslateModel ), dic );
				dic.Pop();
			}
		}
	}

	/// <summary>
	/// ValueUp as T under NEED_WATER_COUNT_UP, with an unchanged Deserialize.
	/// </summary>
	[StaticSerializable]
	[SubClass( PassiveSkillType.NEED_WATER_COUNT_UP )]
	public class NeedWaterCountUpPassiveSkill : NeedWaterPassiveSkill<ValueUp>, IStaticSerializable
	{
		public NeedWaterCountUpPassiveSkill()
		{
		}

		private static DicKey s_skillParamKey = new DicKey( "skillParam" );
		private static DicKey s_levelKey = new DicKey( "level" );
		private static DicKey s_descDefKey = new DicKey( "skillId" );
		private static DicKey s_conditionKey = new DicKey( "condition" );
		private static DicKey s_effectedBuildingTypeKey = new DicKey( "effectedBuildingType" );
		private static DicKey s_descriptionKey = new DicKey( "description" );

		void IStaticSerializable.Deserialize( SerializationContext ctx, IDeserializationRoot dic )
		{
			IDeserializationRoot node = dic.Push( s_skillParamKey );
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl( ctx, typeof( BuildingPassiveSkill.SkillParam ), node );
			dic.Pop();

			if( dic.TryPush( s_levelKey ) )
			{
				m_level = new XorInt( dic.intValue, ctx );
				dic.Pop();
			}

			node = dic.Push( s_descDefKey );
			if( node != null && !node.isNull )
			{
				m_DescDef = new Def<PassiveSkillDef>.Ref( new XorInt( Convert.ToInt32( node.intValue ), ctx ) );
			}
			else
			{
				m_DescDef = null;
			}
			dic.Pop();

			node = dic.Push( s_conditionKey );
			m_condition = (Condition)ObjSerializer.DeserializeObject( ctx, typeof( Condition ), node );
			dic.Pop();

			if( dic.TryPush( s_effectedBuildingTypeKey ) )
			{
				m_effectedBuildingType = (EffectedBuildingType)(int)ObjSerializer.DeserializeEnum( ctx, typeof( EffectedBuildingType ), dic );
				dic.Pop();
			}

			if( dic.TryPush( s_descriptionKey ) )
			{
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable( ctx, typeof( TranslateModel ), dic );
				dic.Pop();
			}
		}
	}

	/// <summary>
	/// ValueDown as T under NEED_WATER_COUNT_DOWN, and the last of the four water skills.
	/// </summary>
	[StaticSerializable]
	[SubClass( PassiveSkillType.NEED_WATER_COUNT_DOWN )]
	public class NeedWaterCountDownPassiveSkill : NeedWaterPassiveSkill<ValueDown>, IStaticSerializable
	{
		public NeedWaterCountDownPassiveSkill()
		{
		}

		private static DicKey s_skillParamKey = new DicKey( "skillParam" );
		private static DicKey s_levelKey = new DicKey( "level" );
		private static DicKey s_descDefKey = new DicKey( "skillId" );
		private static DicKey s_conditionKey = new DicKey( "condition" );
		private static DicKey s_effectedBuildingTypeKey = new DicKey( "effectedBuildingType" );
		private static DicKey s_descriptionKey = new DicKey( "description" );

		void IStaticSerializable.Deserialize( SerializationContext ctx, IDeserializationRoot dic )
		{
			IDeserializationRoot node = dic.Push( s_skillParamKey );
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl( ctx, typeof( BuildingPassiveSkill.SkillParam ), node );
			dic.Pop();

			if( dic.TryPush( s_levelKey ) )
			{
				m_level = new XorInt( dic.intValue, ctx );
				dic.Pop();
			}

			node = dic.Push( s_descDefKey );
			if( node != null && !node.isNull )
			{
				m_DescDef = new Def<PassiveSkillDef>.Ref( new XorInt( Convert.ToInt32( node.intValue ), ctx ) );
			}
			else
			{
				m_DescDef = null;
			}
			dic.Pop();

			node = dic.Push( s_conditionKey );
			m_condition = (Condition)ObjSerializer.DeserializeObject( ctx, typeof( Condition ), node );
			dic.Pop();

			if( dic.TryPush( s_effectedBuildingTypeKey ) )
			{
				m_effectedBuildingType = (EffectedBuildingType)(int)ObjSerializer.DeserializeEnum( ctx, typeof( EffectedBuildingType ), dic );
				dic.Pop();
			}

			// As in every class here, Pop runs only inside the successful TryPush branch, which
			// leaves dic on the skill's own node when the method returns.
			if( dic.TryPush( s_descriptionKey ) )
			{
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable( ctx, typeof( TranslateModel ), dic );
				dic.Pop();
			}
		}
	}
}
