/*
 * Declares a generic base for electricity-need passive skills over ChangeParamPassiveSkill<T>,
 * plus four serializable subclasses. Each subclass fixes T to PercentUp, PercentDown, ValueUp or
 * ValueDown and registers a PassiveSkillType tag through SubClass. The subclasses share one
 * Deserialize body. It fills inherited fields in this order: skill parameters, level, skillId,
 * condition, affected building type and description. Every step enters a child node and pops back
 * to the parent before the next key. skillParam, skillId and condition are pushed unconditionally,
 * while the other three are read only if present.
 */
using President.Models.Defs;
using System;

namespace President.Models.Skills
{
	/// <summary>
	/// The four subclasses differ only in T, a struct implementing IParamType, and in their
	/// SubClass tag. INeedElectricPassiveSkill marks them alongside IChangeParamPassiveSkill.
	/// </summary>
	public class NeedElectricPassiveSkill<T> : ChangeParamPassiveSkill<T>, IChangeParamPassiveSkill, INeedElectricPassiveSkill
	   where T : struct, IParamType
	{
		public NeedElectricPassiveSkill()
		{
		}
	}

	/// <summary>
	/// SubClass ties this class to NEED_ELECTRIC_PERSENT_UP. Deserialize is an explicit
	/// IStaticSerializable implementation, so it can be called only through that interface.
	/// </summary>
	[StaticSerializable]
	[SubClass( PassiveSkillType.NEED_ELECTRIC_PERSENT_UP )]
	public class NeedElectricPersentUpPassiveSkill : NeedElectricPassiveSkill<PercentUp>, IStaticSerializable
	{
		public NeedElectricPersentUpPassiveSkill()
		{
		}

		/// <summary>
		/// The keys are static, so each is built once per class rather than on every call. Their
		/// strings name the dictionary entries read below.
		/// </summary>
		private static DicKey s_skillParamKey = new DicKey( "skillParam" );
		private static DicKey s_levelKey = new DicKey( "level" );
		private static DicKey s_descDefKey = new DicKey( "skillId" );
		private static DicKey s_conditionKey = new DicKey( "condition" );
		private static DicKey s_effectedBuildingTypeKey = new DicKey( "effectedBuildingType" );
		private static DicKey s_descriptionKey = new DicKey( "description" );

		/// <summary>
		/// Assigns inherited fields in place. A field whose optional key is absent is not assigned
		/// here and keeps the value it had before the call.
		/// </summary>
		void IStaticSerializable.Deserialize( SerializationContext ctx, IDeserializationRoot dic )
		{
			// skillParam uses Push, not TryPush, so it is read as if always present.
			// DeserializeImpl builds a BuildingPassiveSkill.SkillParam from the child node.
			IDeserializationRoot node = dic.Push( s_skillParamKey );
			m_skillParam = (BuildingPassiveSkill.SkillParam)ObjSerializer.DeserializeImpl( ctx, typeof( BuildingPassiveSkill.SkillParam ), node );
			dic.Pop();

			// Pop sits inside the branch, so it runs only after TryPush has entered the node. The
			// raw int is wrapped in an XorInt built with the context.
			if( dic.TryPush( s_levelKey ) )
			{
				m_level = new XorInt( dic.intValue, ctx );
				dic.Pop();
			}

			node = dic.Push( s_descDefKey );
			// A missing or explicitly null node sets m_DescDef to null. Otherwise the number,
			// passed through Convert.ToInt32, becomes a PassiveSkillDef reference.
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
			// Unlike skillParam, the condition is read with DeserializeObject.
			m_condition = (Condition)ObjSerializer.DeserializeObject( ctx, typeof( Condition ), node );
			dic.Pop();

			if( dic.TryPush( s_effectedBuildingTypeKey ) )
			{
				// The enum reader receives dic itself, which TryPush has moved onto this node. Its
				// result is cast to int and then to EffectedBuildingType.
				m_effectedBuildingType = (EffectedBuildingType)(int)ObjSerializer.DeserializeEnum( ctx, typeof( EffectedBuildingType ), dic );
				dic.Pop();
			}

			// description is the last and optional key, read as a TranslateModel through the
			// IObjSerializable path.
			if( dic.TryPush( s_descriptionKey ) )
			{
				m_description = (TranslateModel)ObjSerializer.DeserializeIObjSerializable( ctx, typeof( TranslateModel ), dic );
				dic.Pop();
			}
		}
	}

	/// <summary>
	/// Same keys and read order as the class above, but with PercentDown as T under
	/// NEED_ELECTRIC_PERSENT_DOWN.
	/// </summary>
	[StaticSerializable]
	[SubClass( PassiveSkillType.NEED_ELECTRIC_PERSENT_DOWN )]
	public class NeedElectricPersentDownPassiveSkill : NeedElectricPassiveSkill<PercentDown>, IStaticSerializable
	{
		public NeedElectricPersentDownPassiveSkill()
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
	/// ValueUp as T under NEED_ELECTRIC_COUNT_UP, with an identical Deserialize body.
	/// </summary>
	[StaticSerializable]
	[SubClass( PassiveSkillType.NEED_ELECTRIC_COUNT_UP )]
	public class NeedElectricCountUpPassiveSkill : NeedElectricPassiveSkill<ValueUp>, IStaticSerializable
	{
		public NeedElectricCountUpPassiveSkill()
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
	/// ValueDown as T under NEED_ELECTRIC_COUNT_DOWN, read with the same key order.
	/// </summary>
	[StaticSerializable]
	[SubClass( PassiveSkillType.NEED_ELECTRIC_COUNT_DOWN )]
	public class NeedElectricCountDownPassiveSkill : NeedElectricPassiveSkill<ValueDown>, IStaticSerializable
	{
		public NeedElectricCountDownPassiveSkill()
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
}
