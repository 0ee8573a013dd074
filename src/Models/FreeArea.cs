/*
 * Holds an arbitrary set of grid cells in a hash set built with Vector2Comparer.comparer, so each
 * position is stored once and Count is the number of distinct cells. Points can be added one at a
 * time or copied from any IArea, and lookups go straight to the set. Enumeration follows the set's
 * own order, not insertion order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace President.Models
{
    /// <summary>
    /// かたちを自由に決められる領域を表す
    /// 
    /// </summary>
    public class FreeArea : IEnumerable, IEnumerable<Vector2>, IArea
    {
        HashSet<Vector2> m_points;
        public FreeArea()
        {
            m_points = new HashSet<Vector2>(Vector2Comparer.comparer);
        }
        public FreeArea(IEnumerable<Vector2> points)
        {
            // The points are copied into a new set, so later changes to the passed collection do
            // not reach this area.
            m_points = new HashSet<Vector2>(points, Vector2Comparer.comparer); ;
        }
        IEnumerator<Vector2> IEnumerable<Vector2>.GetEnumerator()
        {
            return m_points.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<Vector2>)this).GetEnumerator();
        }

        public bool connected
        {
            get { return false; }
        }

        public int Count
        {
            get
            {
                return m_points.Count;
            }
        }

        /// <summary>
        /// 結合する
        /// </summary>
        /// <param name="pos"></param>
        public void Append(Vector2 pos)
        {
            m_points.Add(pos);
        }
        public void Append(IArea area)
        {
            foreach (var p in area)
                m_points.Add(p);
        }

        /// <summary>
        /// 指定座標が領域内にあるか判定する
        /// </summary>
        /// <param name="pos">位置</param>
        /// <returns>領域内に含まれているときtrue</returns>
        public bool Contains(Vector2 pos)
        {
            return m_points.Contains(pos);
        }
    }
}
