/*
 * Builds a MineItemCountUpPassiveSkill from a serialized dictionary, with ValueUp as the parameter
 * type of its ItemPassiveSkill base. Deserialize reads six keys in a fixed order. For each one it
 * moves into the child node with Push or TryPush, then calls Pop so the next key is looked up from
 * the same parent.
 */
using President.Models.Defs;
using System;

namespace President.Models.Skills
{
	[StaticSerializable]
	[SubClass( PassiveSkillType.MINE_ITEM_COUNT_UP )]
	public class MineItemCountUpPassiveSkill :
		ItemPassiveSkill<ValueUp>, IStaticSerializable
	{
		public MineItemCountUpPassiveSkill()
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

			// A missing or null skillId node sets m_DescDef to null. Otherwise its integer becomes
			// a Def<PassiveSkillDef>.Ref over an XorInt made with the context. The Pop after the
			// if/else matches this Push, so it runs in both branches.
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
