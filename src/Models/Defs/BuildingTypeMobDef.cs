/*
 * Links a building type to a mob definition with a mode of type BuildingTypeMobType and a count,
 * all read from data.
 */
using UnityEngine;

namespace President.Models.Defs
{
	[StaticSerializable]
	public class BuildingTypeMobDef : Def<BuildingTypeMobDef>, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		[SerializableField("buildingTypeId", "building type def")]	protected Def<BuildingTypeDef>.Ref	 m_buildingType;
		[SerializableField("mobId", "mob def")]						protected Def<MobDef>.Ref			 m_mob;
		[SerializableField("type", "type")]							protected BuildingTypeMobType	 m_type;
		[SerializableField("count")]								private XorInt					 m_count;

		/// <summary>
		/// Both references are resolved again on each access instead of being stored.
		/// </summary>
		public BuildingTypeDef	 buildingtype						=> this.m_buildingType.Value;
		public MobDef			 mob								=> this.m_mob.Value;
		public BuildingTypeMobType	 type								=> this.m_type;
		public int				 count								=> this.m_count;
	}
}
