/*
 * Grid cell node for rail movement. Its neighbours are the adjacent cells that the session's
 * buildings report as rail-connected to this one, and positions are converted to world space for
 * display.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models;

namespace President.Grid
{
    public class RailPath : IMobPath
    {
        private Vector3 m_g;

        public RailPath()
        {
        }

        public RailPath(Vector2 pos)
        {
            m_g = pos;
        }

        /// <summary>
        /// Overridable connection test. NearPath calls it for every candidate neighbour, so a
        /// subclass changes which cells link.
        /// </summary>
        protected virtual bool IsConnected(Vector2 from, Vector2 to)
        {
            return Session.current.buildings.IsConnectedRail(from, to);
        }

        public bool IsRail()
        {
            return Session.current.buildings.IsRail(m_g);
        }

        public void Initialize(Vector3 grid)
        {
            m_g = grid;
        }

        public Vector3 GetPosition()
        {
            return GridFacade.GridToWorld(m_g);
        }

        public Vector2 GetGridPosition()
        {
            return m_g;
        }

        public float GetAngle(IMobPath pp)
        {
            var p = pp as RailPath;
            if (p == null)
                return 0f;

            // Uses the same cardinal rule as GridPath: x is checked before y, and equal cells give
            // 270.
            var x = m_g.x - p.m_g.x;
            var y = m_g.y - p.m_g.y;

            if (x > 0f)
                return 0f;
            if (y > 0f)
                return 90f;
            if (x < 0f)
                return 180f;
            return 270f;
        }

        /// <summary>
        /// Tries +y, -y, +x, then -x. The Vector3 cell converts to Vector2 for the test and for the
        /// new node, which drops z.
        /// </summary>
        public IEnumerable<IMobPath> NearPath()
        {
            if (IsConnected(m_g, m_g + Vector3.up))
                yield return new RailPath((m_g + Vector3.up));
            if (IsConnected(m_g, m_g - Vector3.up))
                yield return new RailPath((m_g - Vector3.up));                
            if (IsConnected(m_g, m_g + Vector3.right))
                yield return new RailPath((m_g + Vector3.right));              
            if (IsConnected(m_g, m_g - Vector3.right))
                yield return new RailPath((m_g - Vector3.right));
        }

        /// <summary>
        /// Ignores its argument and yields a node at this path's own cell.
        /// </summary>
        public IEnumerable<IMobPath> GetAllPath(Vector3 grid)
        {
            yield return new RailPath(m_g);
        }

        public void SetOffset(Vector3 offset) { }

        public virtual bool Equals(IMobPath p)
        {
            var rp = p as RailPath;

            if (rp == null)
                return false;            

            return m_g == rp.m_g;                
        }

        public override string ToString()
        {
            return m_g.ToString();
        }
    }
}
