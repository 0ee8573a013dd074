/*
 * Lane positions on road cells. Each cell has four points, and each point has exactly one
 * successor: the matching point on the next road cell or, at a dead end, another point of the same
 * cell, so the path never branches. The world position adds a per-point offset to the cell
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models;

namespace President.Grid
{
    public class RoadDrivePath : IMobPath
    {
        public enum RoadwayPoint
        {
            TOPLEFT,
            TOPRIGHT,
            BOTTOMLEFT,
            BOTTOMRIGHT
        }

        private Vector3 m_g;
        private RoadwayPoint m_p;


        /// <summary>
        /// Indexed by the RoadwayPoint value, so its order must match the enum's declaration order.
        /// </summary>
        private Vector3[] RoadwayOffset =
        {
            new Vector3(0f, 6f, -25f),
            new Vector3(10.39f, -1.42f, -50f),
            new Vector3(-12.19f, -1f, -50f),
            new Vector3(0f, -8f, -75f)
        };


        public RoadDrivePath()
        {
        }

        public RoadDrivePath(Vector3 g, RoadwayPoint p)
        {
            m_g = g;
            m_p = p;
        }

        /// <summary>
        /// Always resets the point to TOPLEFT.
        /// </summary>
        public void Initialize(Vector3 g)
        {
            m_g = g;
            m_p = RoadwayPoint.TOPLEFT;
        }

        public bool Equals(IMobPath gp)
        {
            var p = gp as RoadDrivePath;
            if (p == null)
                return false;

            return m_g == p.m_g && m_p == p.m_p;
        }

        public Vector3 GetPosition()
        {
            return GridFacade.GridToWorld(m_g) + RoadwayOffset[(int)m_p];
        }

        public void SetOffset(Vector3 offset) { }

        /// <summary>
        /// Yields all four points at the given cell in enum order; this instance's cell is not
        /// used.
        /// </summary>
        public IEnumerable<IMobPath> GetAllPath(Vector3 grid)
        {
            foreach (RoadwayPoint point in System.Enum.GetValues(typeof(RoadwayPoint)))
            {
                yield return Create(grid, point);
            }
        }

        /// <summary>
        /// At (5,5) on TOPLEFT, if (5,4) is road the next node is (5,4) TOPRIGHT. Otherwise it is
        /// (5,5) BOTTOMLEFT, which then leads to (4,5) TOPLEFT when that cell is road.
        /// </summary>
        public IEnumerable<IMobPath> NearPath()
        {
            var x = (int)m_g.x;
            var y = (int)m_g.y;
            if (m_p == RoadwayPoint.TOPLEFT)
            {
                if (IsRoad(x, y - 1))
                    yield return Create(new Vector3(x, y - 1), RoadwayPoint.TOPRIGHT);
                else
                    yield return Create(m_g, RoadwayPoint.BOTTOMLEFT);
            }
            else if (m_p == RoadwayPoint.TOPRIGHT)
            {
                if (IsRoad(x + 1 , y))
                    yield return Create(new Vector3(x + 1, y), RoadwayPoint.BOTTOMRIGHT);
                else
                    yield return Create(m_g, RoadwayPoint.TOPLEFT);
            }
            else if (m_p == RoadwayPoint.BOTTOMRIGHT)
            {
                if (IsRoad(x, y + 1))
                    yield return Create(new Vector3(x, y + 1), RoadwayPoint.BOTTOMLEFT);
                else
                    yield return Create(m_g, RoadwayPoint.TOPRIGHT);
            }
            else
            {
                if (IsRoad(x-1, y))
                    yield return Create(new Vector3(x-1 , y), RoadwayPoint.TOPLEFT);
                else
                    yield return Create(m_g, RoadwayPoint.BOTTOMRIGHT);
            }
        }

        /// <summary>
        /// IsRoad and Create are overridable, so a subclass can swap the road test or the node type
        /// returned.
        /// </summary>
        protected virtual bool IsRoad(int x, int y)
        {
            return SingletonBehaviour<GridFacade>.Instance.IsRoad(x, y);
        }

        protected virtual RoadDrivePath Create(Vector3 pos, RoadwayPoint point)
        {
            return new RoadDrivePath(pos, point);
        }

        /// <summary>
        /// Across cells the GridPath cardinal rule applies. In the same cell, or against another
        /// path type, the angle comes from this node's own point.
        /// </summary>
        public float GetAngle(IMobPath pp)
        {
            var p = pp as RoadDrivePath;

            if (p != null && p.m_g != m_g)
            {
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
            if (m_p == RoadwayPoint.TOPLEFT)
                return 270f;
            if (m_p == RoadwayPoint.TOPRIGHT)
                return 0f;
            if (m_p == RoadwayPoint.BOTTOMRIGHT)
                return 90f;
            return 180f;
        }
    }
}
