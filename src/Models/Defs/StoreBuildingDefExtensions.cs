/*
 * Helpers that reach a building's store entries from its parameter def or from the building
 * itself. They can also narrow those entries to ones with a positive coin price for the current
 * session's own user.
 */
using System.Linq;
using President.Models.Defs;
using System.Collections.Generic;

namespace President.Models.Defs
{
    internal static class StoreBuildingDefExtensions
    {

        public static IEnumerable<StoreBuildingDef> GetStores(this BuildingParameterDef buildingParam)
        {
            return buildingParam.building.GetStores();
        }

        public static IEnumerable<StoreBuildingDef> GetStores(this BuildingDef building)
        {
            return StoreBuildingDef.Get(building);
        }

        /// <summary>
        /// Each price is computed lazily during enumeration, so it reflects the user's building
        /// counts at that moment.
        /// </summary>
        public static IEnumerable<StoreBuildingDef> CoinStores(this IEnumerable<StoreBuildingDef> prices)
        {
            return prices.Where(x => (long)x.GetPrice(Session.current.self).coin > 0);
        }
    }
}
