/*
 * Groups IBelongsToBuilding items by their building's id through BuildingIndexerBase, with items
 * that have no building kept under id 0.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public class BuildingIndexer : BuildingIndexerBase<IBelongsToBuilding>
	{
		protected override int RetrieveId(IBelongsToBuilding o)
		{
			if (o.building == null)
			{
				return 0;
			}

			return o.building.id;
		}
		
		public IEnumerable<T> Get<T>(BuildingDef building) where T: IBelongsToBuilding
		{
			// A null building looks up id 0.
			return Get<T>(building != null ? building.id : 0);
		}
	}
}
