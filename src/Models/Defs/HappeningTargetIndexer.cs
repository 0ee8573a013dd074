/*
 * Indexes HappeningTargetDef entries by happening id, collecting each happening's target building
 * types into a set.
 */
namespace President.Models.Defs
{
	public class HappeningTargetIndexer : IDDictionaryIndexer<HappeningTargetDef, HappeningTargetIndexer.Retriever, BuildingTypeDef>
	{
		public class Retriever : IDRetriever<HappeningTargetDef, BuildingTypeDef>
		{
			public override int Retrieve(HappeningTargetDef o)
			{
				return o.happening.id;
			}

			public override BuildingTypeDef RetrieveTarget(HappeningTargetDef o)
			{
				// The set collapses repeated building types.
				return o.buildingType;
			}
		}
	}
}
