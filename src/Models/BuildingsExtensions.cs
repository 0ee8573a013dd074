/*
 * Grid path searches plus filters over building models. GetShortestPathOnPlacables is a
 * breadth-first search that walks only through cells with no building. SearchAstar is a best-first
 * search steered by a BfsEntry.Result callback and two cost functions, and the route search below
 * it reuses it with cached cell costs. Both searches chain BfsEntry nodes through previous and
 * rebuild routes with GetPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models {
    internal static class BuildingsExtensions {
        /// <summary>
        /// The seeds come from from.ExpandFourDirections(), not from from itself. The result runs
        /// from a seed up to, but not including, the first cell that passes cond. It is empty if a
        /// seed passes, and null if the queue runs dry.
        /// </summary>
        public static List<Vector2> GetShortestPathOnPlacables(this Buildings buildings, Vector2 from, Func<Vector2, bool> cond) {
            Queue<BfsEntry> queue = new Queue<BfsEntry>();
            HashSet<Vector2> searched = new HashSet<Vector2>();
            foreach (Vector2 point in from.ExpandFourDirections()) {
                queue.Enqueue(new BfsEntry(point));
            }
            while (queue.Any()) {
                BfsEntry current = queue.Dequeue();
                // A cell can be queued more than once, but only its first dequeue counts, which in
                // breadth-first order is its shortest route.
                if (searched.Contains(current.pos)) continue;
                searched.Add(current.pos);

                if (cond(current.pos)) return current.GetPath();

                // cond runs first, so a building cell can be the goal, but the search never walks
                // through one.
                if (buildings.GetAt(current.pos) != null) continue;

                foreach (Direction dir in DirectionExtensions.All) {
                    queue.Enqueue(new BfsEntry(current.pos + dir.GetVector(), current));
                }
            }

            return null;
        }

        public class BfsEntry {
            public BfsEntry(Vector2 pos, BfsEntry previous = null, float score = 0f) {
                this.pos = pos;
                this.previous = previous;
                this.score = score;
            }

            public Vector2 pos;
            public BfsEntry previous;
            public float score;

            /// <summary>
            /// Rebuilds the route seed first. Example: seed S, then A, then goal G; G.GetPath()
            /// gives [S, A] and G.GetPath(true) gives [S, A, G].
            /// </summary>
            public List<Vector2> GetPath(bool includeFirst = false) {
                BfsEntry current = includeFirst ? this : this.previous;
                var path = new LinkedList<Vector2>();
                while (current != null) {
                    path.AddFirst(current.pos);
                    current = current.previous;
                }
                return path.ToList();
            }

            /// <summary>
            /// CONTINUE expands the node, STOP skips its neighbours but keeps searching, and BREAK
            /// ends the search.
            /// </summary>
            public enum Result {
                CONTINUE,
                STOP,
                BREAK,
            }
        }

        /// <summary>
        /// Each key pairs a cost with an id that rises on every Enqueue, so two nodes with equal
        /// cost never get the same pair. Dequeue removes the first key in sort order.
        /// </summary>
        public class EasyPriorityQueue<T> : SortedDictionary<CTuple<float, int>, T> {
            private int uniqueId;
            public void Enqueue(T node, float cost) {
                this.Add(new CTuple<float, int>(cost, ++this.uniqueId), node);
            }

            public T Dequeue() {
                KeyValuePair<CTuple<float, int>, T> item = this.ElementAt(0);
                this.Remove(item.Key);
                return item.Value;
            }

            public bool Empty() => this.Count() == 0;
        }

        /// <summary>
        /// A node's score sums costAtPoint along its route, start included, and its priority adds
        /// scoreToGoal. Nothing is returned: the callback sees each cell once, at its first
        /// dequeue, and must capture any result itself.
        /// </summary>
        public static void SearchAstar(
            this Buildings buildings, 
            IEnumerable<Vector2> froms,
            Func<BfsEntry, BfsEntry.Result> callback,
            Func<Vector2, float> costAtPoint,
            Func<Vector2, float> scoreToGoal) {

            HashSet<Vector2> searched = new HashSet<Vector2>();

            var queue = new EasyPriorityQueue<BfsEntry>();
            foreach (Vector2 point in froms) {
                var p = point.Fixed();
                var c = new BfsEntry(p, null, costAtPoint(p));
                queue.Enqueue(c, c.score + scoreToGoal(p));
            }

            while (!queue.Empty()) {
                BfsEntry current = queue.Dequeue();
                if (searched.Contains(current.pos)) continue;
                searched.Add(current.pos);

                BfsEntry.Result result = callback(current);
                if (result == BfsEntry.Result.BREAK) break;
                if (result == BfsEntry.Result.STOP) continue;

                foreach (var direction in DirectionExtensions.All) {
                    var nextPos = current.pos + direction.GetVector();
                    // Copies of a cell still waiting in the queue may pile up, and the searched
                    // check after Dequeue drops all but the first.
                    if (searched.Contains(nextPos)) continue;
                    var next = new BfsEntry(nextPos, current, current.score + costAtPoint(nextPos));
                    queue.Enqueue(next, next.score + scoreToGoal(nextPos));
                }
            }
        }

        /// <summary>
        /// Searches outward from targetRect towards from, so GetPath(true) on the node at from
        /// yields a route that starts at a targetRect cell and ends at from. Returns null if from
        /// is never reached.
        /// </summary>
        public static List<Vector2> SearchAttackerPath(this Buildings buildings, Vector2 from, IEnumerable<Vector2> targetRect, Dictionary<Vector2, int> pointCostCache) {
            List<Vector2> path = null;
            buildings.SearchAstar(
                targetRect,
                callback: (current) => {
                    if (current.pos == from) {
                        path = current.GetPath(true);
                        return BfsEntry.Result.BREAK;
                    }
                    return BfsEntry.Result.CONTINUE;
                },
                costAtPoint: (x) => {
                    int cost;
                    if (!pointCostCache.TryGetValue(x, out cost)) {
                        // Placable cells cost 1 and others 5, so routes prefer placable ground but
                        // may cross other cells. Each cost stays in the caller's pointCostCache
                        // for later calls.
                        cost = SingletonBehaviour<Grid.GridFacade>.Instance.IsPlacableForAnimal(x, false) ? 1 : 5;
                        pointCostCache.Add(x, cost);
                    }
                    return cost;
                },
                scoreToGoal: (x) => (x - from).sqrMagnitude
            );

            return path;
        }

        /// <summary>
        /// A building is deckable when it is completed, def.canMulti is set, it is not mining, and
        /// IsBrokenRestore(false) is false.
        /// </summary>
        public static IEnumerable<BuildingModel> Deckable(this IEnumerable<BuildingModel> src) => src.Completed().Where(x => x.def.canMulti && !x.def.isMining && !x.IsBrokenRestore(false));
        public static IEnumerable<BuildingModel> Completed(this IEnumerable<BuildingModel> src) => src.Where(x => x.completed);
        public static IEnumerable<BuildingModel> NotCompleted(this IEnumerable<BuildingModel> src) => src.Where(x => !x.completed);
        public static IEnumerable<BuildingModel> NotCompletable(this IEnumerable<BuildingModel> src) => src.Where(x => !x.isCompletable);
        public static IEnumerable<BuildingModel> Available(this IEnumerable<BuildingModel> src) => src.Where(x => x.available);

        public static IEnumerable<BuildingModel> Own(this IEnumerable<BuildingModel> src, UserModel user) => src.Where(x => user.IsSameUser(x.user));
        public static IEnumerable<BuildingModel> Own(this IEnumerable<BuildingModel> src, Users.Ref user) => src.Where(x => user.IsSameUser(x.user));
        /// <summary>
        /// Unlike Own, this matches through IsSameUserOrTeam, so team-owned buildings qualify.
        /// </summary>
        public static IEnumerable<BuildingModel> OwnedByTeam<T>(this IEnumerable<BuildingModel> src, T user) where T : IHasTeamId, IHasUserId => src.Where(x => x.user.IsSameUserOrTeam(user));
        public static IEnumerable<BuildingModel> HasBuyoutArea(this IEnumerable<BuildingModel> src) => src.Where(x => x.def.isBuyoutSupplier).Available();
        public static IEnumerable<BuildingModel> HasHappening(this IEnumerable<BuildingModel> src) => src.Where(x => x.hasHappening);
    }
}
