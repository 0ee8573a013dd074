using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace President.Models
{
    /// <summary>
    /// 結合領域を表す
    /// たまに使う。Rangeをつなげられるように
    /// </summary>
    public class CombinedArea : IEnumerable, IEnumerable<Vector2>, IArea
    {
        /// <summary>
        /// Rectangles are kept in insertion order. Cells shared by overlapping rectangles are
        /// enumerated once per rectangle and counted once per rectangle by Count.
        /// </summary>
        LinkedList<RectArea> m_areas = new LinkedList<RectArea>();
        public CombinedArea()
        {
        }


        IEnumerator<Vector2> IEnumerable<Vector2>.GetEnumerator()
        {
            foreach (var area in m_areas)
                foreach (var p in area)
                    yield return p;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<Vector2>)this).GetEnumerator();
        }

        public bool connected
        {
            get { return false; }
        }

        /// <summary>
        /// 指定座標が領域内にあるか判定する
        /// </summary>
        /// <param name="pos">位置</param>
        /// <returns>領域内に含まれているときtrue</returns>
        public bool Contains(Vector2 pos)
        {
            foreach (var area in m_areas)
                if (area.Contains(pos))
                    return true;
            return false;
        }

        /// <summary>
        /// Connected here means sharing at least one cell, since RectArea.IsConnected is an overlap
        /// test. An empty combination accepts any rectangle, which is how SplitImpl seeds each new
        /// group.
        /// </summary>
        public bool IsConnected(RectArea rect)
        {
            if (m_areas.Count == 0)
                return true;

            foreach (var area in m_areas)
                if (area.IsConnected(rect))
                    return true;
            return false;
        }

        /// <summary>
        /// 領域を追加する
        /// </summary>
        /// <param name="area">追加する領域</param>
        public void Append(RectArea area)
        {
            // Zero-size rectangles are dropped, so they never form a group of their own.
            if (area.Count > 0)
                m_areas.AddLast(area);
        }

        public int Count
        {
            get
            {
                return m_areas.Select(x => x.Count).Sum();
            }
        }

        /// <summary>
        /// 左上の座標を返す
        /// </summary>
        /// <returns>左上端の座標</returns>
        public Vector2 GetLeftUpImpl()
        {
            // The starting value is above any expected coordinate. A rectangle replaces the pick
            // when its y is smaller, or equal with a smaller x, so the pick is a cell of the area.
            // With no rectangles, (10000, 10000) is returned.
            var min = Vector3.one * 10000;
            foreach (var area in m_areas)
            {
                if (area.y < min.y || (area.y == min.y && area.x < min.x))
                    min = new Vector2(area.x, area.y);
            }
            return min;
        }
        public IEnumerable<IArea> SplitImpl()
        {
            // Rectangles with identical x, y, width and height collapse into one here.
            var areas = new HashSet<RectArea>(m_areas);
            while (areas.Any())
            {
                var currentArea = new CombinedArea();
                // Sweeps over a snapshot of the remaining rectangles repeat until none joins. A
                // rectangle joins if it overlaps one already appended to the group. The first
                // rectangle of a sweep always joins, so the loop ends.
                bool grew = true;
                while (grew)
                {
                    grew = false;
                    foreach (var p in areas.ToArray())
                    {
                        if(currentArea.IsConnected(p))
                        {
                            currentArea.Append(p);
                            areas.Remove(p);
                            grew = true;
                        }
                    }
                }

                yield return currentArea;
            }

        }
    }
}
