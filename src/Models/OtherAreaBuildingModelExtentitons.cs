/*
 * Merges an area definition's buyable limits into a list of per-group building models, extending
 * groups already present and adding the rest.
 */
namespace President.Models {
    using System.Linq;
    using System.Collections.Generic;
    using UnityEngine;

	public static class OtherAreaBuildingModelExtentitons {
        public static void SetNewAreaExtendLimit(this List<OtherAreaBuildingModel> list, Models.Defs.AreaDef extendArea) {
            foreach (var limit in extendArea.areaBuyableLimit) {
                // Only the first model whose group matches is extended, and new groups are
                // appended to the list that was passed in.
                var area = list.FirstOrDefault(x => x.groupId == limit.group);

                if (area != null) {
                    area.ExtendCost(limit.cost);
                } else {
                    list.Add(new OtherAreaBuildingModel(limit.group, limit.cost));
                }
            }
        }
	}
}
