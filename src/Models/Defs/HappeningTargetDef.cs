/*
 * Links a happening to a building type it targets. Get collects, through HappeningTargetIndexer,
 * the set of building types recorded for one happening.
 */
using System.Collections.Generic;
using Message;

namespace President.Models.Defs
{
	[StaticSerializable]
	public class HappeningTargetDef : Def<HappeningTargetDef>
	{
		[SerializableField("happeningId")]
		protected Def<HappeningDef>.Ref m_happening;

		[SerializableField("buildingTypeId")]
		protected Def<BuildingTypeDef>.Ref m_buildingType;
		
		public HappeningDef happening { get { return m_happening.Value; } }
		public BuildingTypeDef buildingType { get { return m_buildingType.Value; } }
		
		public static HashSet<BuildingTypeDef> Get(HappeningDef happening)
		{
			// happening must not be null, and the returned set is live index state.
			return Indexer<HappeningTargetIndexer>().Get(happening.id);
		}
	}

}
