/*
 * Adds set operations, splitting and boundary tracing to any IArea. Sub, IsCollided and Split fill
 * shared static hash sets, and GetWholeEdge records cells in a third one, so these calls must not
 * overlap. Split and GetWholeEdge are lazy and keep using their set until enumeration ends.
 * GetEdge starts at the cell GetLeftUp picks and walks using the direction and offset tables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace President.Models
{
    static class IAreaExtensions
    {
        static HashSet<Vector2> m_setBuffer1 = new HashSet<Vector2>(Vector2Comparer.comparer);
        static HashSet<Vector2> m_setBuffer2 = new HashSet<Vector2>(Vector2Comparer.comparer);
        static HashSet<Vector2> m_setBuffer3 = new HashSet<Vector2>(Vector2Comparer.comparer);
        /// <summary>
        /// Eight steps in a fixed rotational order starting at (-1,-1). Odd indices are the four
        /// orthogonal steps and even indices the diagonals.
        /// </summary>
        static readonly List<Vector2> s_dirs = new List<Vector2>() {
            new Vector2(-1,-1),
            new Vector2(0,-1),
            new Vector2(1,-1),
            new Vector2(1,0),
            new Vector2(1,1),
            new Vector2(0,1),
            new Vector2(-1,1),
            new Vector2(-1,0),
        };
        /// <summary>
        /// Maps the index of the last step to the index where the next search begins. After an
        /// orthogonal step i it is i-1, and after a diagonal step i it is i-2 modulo 8, so the
        /// search restarts just behind the direction of travel.
        /// </summary>
        static readonly List<int> s_offsets = new List<int> {
            6, 0, 0, 2, 2, 4, 4, 6,
        };

        public static bool IsEmpty(this IArea area)
        {
            return area.Count == 0;
        }

        /// <summary>
        /// 差分の面積を返す
        /// </summary>
        /// <param name="other">比較対象</param>
        /// <returns>差分となる面積</returns>
        public static FreeArea Sub(this IArea area, IArea other)
        {
            // Returns the cells of area that are not in other. The FreeArea gets its own copy of
            // the set, so later reuse of the buffer does not change it.
            m_setBuffer1.Reset(area);
            m_setBuffer2.Reset(other);
            m_setBuffer1.ExceptWith(m_setBuffer2);
            return new FreeArea(m_setBuffer1);
        }

        /// <summary>
        /// 面積が重なっているか判定する
        /// </summary>
        /// <param name="other">判定対象</param>
        /// <returns>重なっていたときtrue</returns>
        public static bool IsCollided(this IArea area, IArea other)
        {
            m_setBuffer1.Reset(area);
            m_setBuffer2.Reset(other);
            m_setBuffer1.IntersectWith(m_setBuffer2);
            return m_setBuffer1.Count > 0;
        }

        /// <summary>
        /// 面積を完全に含んでいるか判定する
        /// </summary>
        /// <param name="other">判定対象</param>
        /// <returns>含んでいるときtrue</returns>
        public static bool IsSuperSetOf(this IArea area, IArea other)
        {
            // An empty other gives true, since All holds when there are no elements.
            return other.All(x => area.Contains(x));
        }
        public static bool IsSuperSetOf(this IEnumerable<IArea> areaes, IArea other)
        {
            // Checks coverage by the union of the areas: each cell only has to lie in one of them.
            return other.All(x => areaes.Any(y => y.Contains(x)));
        }

        public static IEnumerable<IArea> Split(this IArea area)
        {
            if (area.connected)
            {
                yield return area;
                yield break;
            }
            if (area is CombinedArea)
            {
                foreach (var x in ((CombinedArea)area).SplitImpl())
                    yield return x;
                yield break;
            }

            var dirs = new[]{
                new Vector2(1,0),
                new Vector2(-1,0),
                new Vector2(0,1),
                new Vector2(0,-1),
            };

            m_setBuffer1.Reset(area);
            var unusedPoints = m_setBuffer1;
            // Breadth-first flood fill over the four orthogonal neighbours. Each component is
            // seeded from an arbitrary remaining cell, and every cell reached is removed, so each
            // cell lands in exactly one FreeArea. For example, {(0,0),(1,0),(3,0)} gives
            // {(0,0),(1,0)} and {(3,0)}, in some order.
            while (unusedPoints.Count > 0)
            {
                var currentArea = new FreeArea();
                var searchingPoints = new Queue<Vector2>();
                {
                    var p = unusedPoints.First();
                    searchingPoints.Enqueue(p);
                    unusedPoints.Remove(p);
                    currentArea.Append(p);
                }

                while (searchingPoints.Count > 0)
                {
                    var p = searchingPoints.Dequeue();
                    foreach (var d in dirs)
                    {
                        if (unusedPoints.Contains(p + d))
                        {
                            searchingPoints.Enqueue(p + d);
                            currentArea.Append(p + d);
                            unusedPoints.Remove(p + d);
                        }
                    }
                }
                yield return currentArea;
            }
        }

        public static IEnumerable<Vector2> GetWholeEdge(this IArea area)
        {
            var usedEdges = m_setBuffer3.Reset();
            foreach (var p in area.GetEdge())
            {
                usedEdges.Add(p);
                yield return p;
            }

            // Then starts a trace at each cell not yet recorded that has an orthogonal neighbour
            // outside the area, such as the rim of a hole, passing that neighbour's direction as
            // the last step. Cells reached by several traces can be yielded more than once.
            foreach (var p in area)
            {
                if (usedEdges.Contains(p))
                    continue;
                for (int i = 0; i < 4; ++i)
                {
                    int index = i * 2 + 1;
                    var nextPos = s_dirs[index] + p;
                    if (area.Contains(nextPos) == false)
                    {
                        foreach (var v in area.GetEdge(index, p))
                        {
                            usedEdges.Add(v);
                            yield return v;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 外枠を領域の外に向きながら取得する
        /// </summary>
        /// <returns>境界</returns>
        public static IEnumerable<Vector2> GetEdge(this IArea area)
        {
            return GetEdge(area, 6, area.GetLeftUp());
        }

        public static IEnumerable<Vector2> GetEdge(this IArea area, int lastDir, Vector2 start)
        {
            var current = start;

            // From the current cell, the eight neighbours are tried in increasing index starting
            // at s_offsets[lastDir], and the first one inside becomes the next step. The walk ends
            // on returning to start. For cells (0,0) and (1,0) starting at (0,0), it yields (0,0),
            // then (1,0). A cell with no neighbour inside, such as a lone cell, throws after being
            // yielded.
            do
            {
                yield return current;
                var found = false;
                for (int i = 0; i < 8; i++)
                {
                    var searchingIndex = (s_offsets[lastDir] + i) % 8;
                    var p = current + s_dirs[searchingIndex];
                    if (area.Contains(p))
                    {
                        lastDir = searchingIndex;
                        current = p;
                        found = true;
                        break;
                    }
                }
                if (found == false)
                    throw new System.InvalidOperationException("invalid area");
            } while (start != current);
        }
        static List<Vector2> m_listBuffer1 = new List<Vector2>();

        /// <summary>
        /// 左上の座標を返す
        /// </summary>
        /// <returns>左上端の座標</returns>
        public static Vector2 GetLeftUp(this IArea area)
        {
            var combined = area as CombinedArea;
            if (combined != null)
                return combined.GetLeftUpImpl();
            m_listBuffer1.Clear();
            m_listBuffer1.AddRange(area);
            // Puts larger y first, and smaller x among equal y, because the y comparison is
            // weighted by ten. For (0,0), (1,2) and (3,2), the pick is (1,2). An empty area makes
            // First throw.
            m_listBuffer1.Sort((x, y) => -(x.y.CompareTo(y.y) * 10) + x.x.CompareTo(y.x));
            return m_listBuffer1.First();
        }
        public static bool EqualArea(this IArea area, IArea other)
        {
            var a = new HashSet<Vector2>(area, Vector2Comparer.comparer);
            var b = new HashSet<Vector2>(other, Vector2Comparer.comparer);
            // Mutual subset test, so order and duplicates do not matter. It builds fresh sets
            // instead of using the shared buffers.
            return a.IsSubsetOf(b) && b.IsSubsetOf(a);
        }
    }
}
