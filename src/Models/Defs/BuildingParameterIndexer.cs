/*
 * Groups IBelongsToBuildingParameter items by their building parameter's id, keeping items with no
 * parameter under id 0.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public class BuildingParameterIndexer : BuildingIndexerBase<IBelongsToBuildingParameter>
	{
		protected override int RetrieveId(IBelongsToBuildingParameter o)
		{
			if (o.buildingParam == null)
			{
				return 0;
			}

			return o.buildingParam.id;
		}

		public IEnumerable<T> Get<T>(BuildingParameterDef building) where T : IBelongsToBuildingParameter
		{
			// A null parameter def looks up id 0.
			return Get<T>(building != null ? building.id : 0);
		}
	}
}
