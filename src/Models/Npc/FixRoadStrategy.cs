/*
 * Plans a link between two of the user's road groups. It counts roads per group, then runs an A*
 * search from the first group's neighbouring tiles until it reaches a tile of the second group.
 * Along the found path it queues storage and road-plotting operations into context.operations,
 * which StoredOperationStrategy later carries out. The weight is 0 while any operation is pending,
 * so a plan is never stacked on another.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace President.Models.Npc
{
    [SubClass(StrategyType.FIX_ROAD)]
    public class FixRoadStrategy : Strategy
    {
        public override float GetWeight()
        {
            if (context.operations.Count > 0) return 0;
            return 1;
        }

        public override Strategy.NpcAction TakeImpl()
        {
            var groups = new Dictionary<int, int>();
            foreach (var r in buildings.userRoads[context.user]) {
                int value = 0;
                groups.TryGetValue(r.roadGroup, out value);
                groups[r.roadGroup] = value + 1;
            }

            // Zero or one group means there is nothing to connect.
            if (groups.Count <= 1) return Strategy.Nothing;

            // Only the first two groups are joined per call; any further groups need later calls.
            int fromGroup = groups.Keys.First();

            int toGroup = groups.Keys.Skip(1).First();

            var fromBld = buildings.userRoads[context.user].FirstOrDefault(x => x.roadGroup == fromGroup);
            List<Vector2> path = null;
            buildings.SearchAstar(
                fromBld.GetNeighboringPositions(),
                e => {
                    var bld = buildings.GetAt(e.pos);
                    if (bld != null && bld.roadGroup == toGroup) {
                        path = e.GetPath(true);
                        return BuildingsExtensions.BfsEntry.Result.BREAK;
                    } else if (bld == null) {
                        var newRoad = new BuildingPlacing() {
                            building = coinRoad,
                            pos = e.pos,
                        };

                        if (Strategy.IsPlacable(newRoad, user))
                            return BuildingsExtensions.BfsEntry.Result.CONTINUE;
                        
                        return BuildingsExtensions.BfsEntry.Result.STOP;
                    }
                    return BuildingsExtensions.BfsEntry.Result.CONTINUE;
                },
                e => {
                    // This is the tile cost. Own-group tiles cost 0, other roads 1, empty tiles 2,
                    // storable buildings 100 and anything else 300, so paths prefer existing roads
                    // over moving buildings.
                    var bld = buildings.GetAt(e);
                    if (bld == null) return 2;

                    if (bld.roadGroup == fromGroup)
                        return 0;
                    if (bld.def.isRoad)
                        return 1;
                    if (bld.IsStorable(context.user))
                        return 100;

                    return 300;
                }, e => 0
            );

            if (path == null) return Strategy.Nothing;

            var fine = new HashSet<Vector2>();
            foreach (var p in path) {
                var pos = p;
                // Repeated positions in the path are handled once.
                if (!fine.Add(pos)) continue;
                var bld = buildings.GetAt(pos);
                // Roads are kept as they are, storable buildings are queued for storage before a
                // road is plotted on their tile, and other buildings are skipped.
                if (bld != null) {
                    if (bld.IsRoad()) continue;
                    else if (bld.IsStorable(user)) {
                        context.operations.Enqueue(new StorageOperation(pos));
                    }
                    else continue;
                }              
                context.operations.Enqueue(new PlotRoadOperation(pos));
            }
            
            // No immediate action is returned; the work happens through the queue.
            return Strategy.Nothing;
        }
    }
}
