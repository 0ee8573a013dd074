/*
 * Places walkers on a 3×3 lattice of points in each grid cell, plus a per-instance offset.
 * NearPath asks MovableDirections which of four directions are open, then turns each into a next
 * cell and point. Corner points may cross into a neighbouring road cell, while edge-middle points
 * are entered only on sides with no road neighbour, and the centre is never entered. GetLeavePath
 * picks a direction that is blocked here and leads off the road.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using President.Models;

namespace President.Grid
{
    public class RoadWalkPath : IMobPath
    {
        /// <summary>
        /// Declared row by row, so values 0 to 8 form a 3×3 grid in which one row up is -3 and one
        /// column left is -1. The step constants below depend on this order.
        /// </summary>
        public enum WalkpathPoint
        {
            TOPLEFT,
            TOP,
            TOPRIGHT,
            LEFT,
            CENTER,
            RIGHT,
            BOTTOMLEFT,
            BOTTOM,
            BOTTOMRIGHT
        }

        private enum WalkDirection
        {
            UP,
            LEFT,
            RIGHT,
            DOWN
        }

        private Vector3 m_g;
        private WalkpathPoint m_p;
        /// <summary>
        /// Set through SetOffset. Initialize keeps it, and nodes built by NearPath or GetAllPath
        /// start with a zero offset.
        /// </summary>
        private Vector3 m_offset;


        /// <summary>
        /// Indexed by WalkpathPoint value, so it must keep the enum's order.
        /// </summary>
        private Vector3[] WalkpathOffset =
        {
            new Vector3(0f, 20f, 0f),
            new Vector3(20f, 10f, -25f),
            new Vector3(40f, 0f, -50f),
            new Vector3(-20f, 10f, -25f),
            new Vector3(0f, 0f, -50f),
            new Vector3(20f, -10f, -75f),
            new Vector3(-40f, 0f, -50f),
            new Vector3(-20f, -10f, -75f),
            new Vector3(0f, -20f, -90f)
        };

        

        public RoadWalkPath()
        {
        }

        public RoadWalkPath(Vector3 g, WalkpathPoint p)
        {
            m_g = g;
            m_p = p;
        }

        /// <summary>
        /// With that numbering, TOP_TO_BOTTOM is +6 and BOTTOM_TO_TOP is -6, LEFT_TO_RIGHT is +2
        /// and RIGHT_TO_LEFT is -2. The MOVE constants are -3, -1, +1 and +3 for up, left, right
        /// and down.
        /// </summary>
        static readonly int TOP_TO_BOTTOM = WalkpathPoint.BOTTOM - WalkpathPoint.TOP;
        static readonly int LEFT_TO_RIGHT = WalkpathPoint.RIGHT - WalkpathPoint.LEFT;
        static readonly int RIGHT_TO_LEFT = WalkpathPoint.LEFT - WalkpathPoint.RIGHT;
        static readonly int BOTTOM_TO_TOP = WalkpathPoint.TOP - WalkpathPoint.BOTTOM;
        static readonly int MOVE_UP = WalkpathPoint.TOP - WalkpathPoint.CENTER;
        static readonly int MOVE_LEFT = WalkpathPoint.LEFT - WalkpathPoint.CENTER;
        static readonly int MOVE_RIGHT = WalkpathPoint.RIGHT - WalkpathPoint.CENTER;
        static readonly int MOVE_DOWN = WalkpathPoint.BOTTOM - WalkpathPoint.CENTER;

        public void Initialize(Vector3 grid)
        {
            m_g = grid;
            m_p = WalkpathPoint.CENTER;
        }

        public Vector3 GetGrid()
        {
            return m_g;
        }

        public bool Equals(IMobPath p)
        {
            var wp = p as RoadWalkPath;

            if (wp == null)
                return false;

            // The offset is not part of equality.
            return m_g == wp.m_g && m_p == wp.m_p;
        }

        public Vector3 GetPosition()
        {
            return GridFacade.GridToWorld(m_g) + WalkpathOffset[(int)m_p] + m_offset + new Vector3(0f, 0f, -1f);
        }

        public void SetOffset(Vector3 offset)
        {
            m_offset = offset;
        }

        /// <summary>
        /// Offers only the four edge-middle points as entry points; corners and the centre are left
        /// out.
        /// </summary>
        public IEnumerable<IMobPath> GetAllPath(Vector3 grid)
        {
            yield return new RoadWalkPath(grid, WalkpathPoint.TOP);
            yield return new RoadWalkPath(grid, WalkpathPoint.LEFT);
            yield return new RoadWalkPath(grid, WalkpathPoint.RIGHT);
            yield return new RoadWalkPath(grid, WalkpathPoint.BOTTOM);
        }

        public IEnumerable<IMobPath> NearPath()
        {
            foreach (var dir in MovableDirections())
                yield return new RoadWalkPath(GetNextPointGrid(dir), GetNextWalkpathPoint(dir));
        }

        /// <summary>
        /// Scans directions in enum order and returns the first that is not movable and whose
        /// target cell is not road. When the point is not on that edge, the target cell is this
        /// cell, so this cell's road state is read. Returns null when no direction qualifies.
        /// </summary>
        public IMobPath GetLeavePath()
        {
            var moveableDir = MovableDirections().ToList();
            foreach (var dir in System.Enum.GetValues(typeof(WalkDirection)).OfType<WalkDirection>())
            {
                if (moveableDir.Contains(dir))
                    continue;

                var grid = GetNextPointGrid(dir);
                if (SingletonBehaviour<GridFacade>.Instance.IsRoad((int)grid.x, (int)grid.y))
                    continue;

                return new RoadWalkPath(grid, GetNextWalkpathPoint(dir));
            }

            return null;
        }

        /// <summary>
        /// Same angle measure as HuntMobPath: y is doubled, the angle is taken from (-√0.5, -√0.5)
        /// and mirrored when the cross z is positive. A scaled direction of (1, 0) gives 225.
        /// </summary>
        public float GetAngle(IMobPath p)
        {
            var a = GetPosition();
            var b = p.GetPosition();
            var bd = new Vector2(-Mathf.Sqrt(0.5f), -Mathf.Sqrt(0.5f));
            var fd = b - a;
            var d = new Vector2(fd.x, fd.y * 2f);
            d.Normalize();

            var angle = Vector2.Angle(bd, d);

            if (Vector3.Cross(bd, d).z > 0f)
                angle = 360f - angle;

            return angle;
        }

        /// <summary>
        /// The cell changes only when the point lies on the edge facing the move; otherwise the
        /// move stays inside this cell.
        /// </summary>
        private Vector3 GetNextPointGrid(WalkDirection dir)
        {
            if (!CheckNextPositionIsOtherGrid(dir)) 
                return m_g;

            int x, y;
            x = (int)m_g.x;
            y = (int)m_g.y;
            GetNextGrid(dir, ref x, ref y);

            return new Vector3(x, y);
        }

        /// <summary>
        /// Off a road cell, only the first direction in UP, LEFT, RIGHT, DOWN order with a road
        /// neighbour is yielded, and iteration stops. If no neighbour is road, the normal walkable
        /// check runs.
        /// </summary>
        private IEnumerable<WalkDirection> MovableDirections()
        {
            if (!SingletonBehaviour<GridFacade>.Instance.IsRoad((int)m_g.x, (int)m_g.y))
            {
                foreach (var dir in FindNeighborRoadDirection())
                {
                    yield return dir;
                    yield break;
                }
            }

            foreach (WalkDirection dir in System.Enum.GetValues(typeof(WalkDirection)))
            {
                if (CheckNextPointIsWalkable(dir))
                    yield return dir;
            }
         }

        private IEnumerable<WalkDirection> FindNeighborRoadDirection()
        {
            foreach (WalkDirection dir in System.Enum.GetValues(typeof(WalkDirection)))
            {
                if (CheckNextGridIsRoad(dir))
                    yield return dir;
            }
        }

        /// <summary>
        /// Leaving the cell is allowed only from a corner and only onto a road cell; inside the
        /// cell, the target point decides. From TOPLEFT, RIGHT leads to TOP, which is allowed only
        /// when the UP neighbour is not road.
        /// </summary>
        private bool CheckNextPointIsWalkable(WalkDirection dir)
        {
            if (CheckNextPositionIsOtherGrid(dir))
                return CheckNextGridIsRoad(dir) && !IsMiddle(m_p);

            var nextMove = GetNextWalkpathPoint(dir);
            return IsMovableMiddlePoint(nextMove);
   
        }

        /// <summary>
        /// Corners fall through to true, and CENTER is never a valid target.
        /// </summary>
        private bool IsMovableMiddlePoint(WalkpathPoint point)
        {
            switch (point)
            {
                case WalkpathPoint.TOP:
                    return !CheckNextGridIsRoad(WalkDirection.UP);
                case WalkpathPoint.LEFT:
                    return !CheckNextGridIsRoad(WalkDirection.LEFT);
                case WalkpathPoint.RIGHT:
                    return !CheckNextGridIsRoad(WalkDirection.RIGHT);
                case WalkpathPoint.BOTTOM:
                    return !CheckNextGridIsRoad(WalkDirection.DOWN);
                case WalkpathPoint.CENTER:
                    return false;
            }

            return true;
        }
     

        private bool CheckNextGridIsRoad(WalkDirection dir)
        {
            int x, y;
            x = (int)m_g.x;
            y = (int)m_g.y;
            GetNextGrid(dir, ref x, ref y);

            return SingletonBehaviour<GridFacade>.Instance.IsRoad(x, y);
        }

        /// <summary>
        /// Both ref values are first overwritten from this cell, so incoming values are ignored. UP
        /// and DOWN change x, while LEFT and RIGHT change y.
        /// </summary>
        private void GetNextGrid(WalkDirection dir, ref int x, ref int y)
        {
            x = (int)m_g.x;
            y = (int)m_g.y;
            switch (dir)
            {
                case WalkDirection.UP:
                    x = ++x;
                    break;
                case WalkDirection.LEFT:
                    y = --y;
                    break;
                case WalkDirection.RIGHT:
                    y = ++y;
                    break;
                case WalkDirection.DOWN:
                    x = --x;
                    break;
            }
        }

        /// <summary>
        /// On the edge facing the move, the point wraps to the opposite edge of the next cell;
        /// otherwise it shifts one row or column. TOPRIGHT (2) moving UP becomes 8, BOTTOMRIGHT, in
        /// the cell at x+1, and CENTER (4) moving LEFT becomes 3, LEFT, in this cell.
        /// </summary>
        private WalkpathPoint GetNextWalkpathPoint(WalkDirection dir)
        {
            switch (dir)
            {
                case WalkDirection.UP:
                    return m_p + (IsTop(m_p) ? TOP_TO_BOTTOM : MOVE_UP);

                case WalkDirection.LEFT:
                    return m_p + (IsLeft(m_p) ? LEFT_TO_RIGHT : MOVE_LEFT);

                case WalkDirection.RIGHT:
                    return m_p + (IsRight(m_p) ? RIGHT_TO_LEFT : MOVE_RIGHT);

                case WalkDirection.DOWN:
                    return m_p + (IsBottom(m_p) ? BOTTOM_TO_TOP : MOVE_DOWN);
            }
            return m_p;
        }

        private bool CheckNextPositionIsOtherGrid(WalkDirection dir)
        {
            switch (dir)
            {
                case WalkDirection.UP:
                    return IsTop(m_p);
                case WalkDirection.LEFT:
                    return IsLeft(m_p);
                case WalkDirection.RIGHT:
                    return IsRight(m_p);
                case WalkDirection.DOWN:
                    return IsBottom(m_p);
            }
            return false;
        }

        private bool IsTop(WalkpathPoint p)
        {
            return p == WalkpathPoint.TOPLEFT || p == WalkpathPoint.TOP || p == WalkpathPoint.TOPRIGHT;
        }

        private bool IsLeft(WalkpathPoint p)
        {
            return p == WalkpathPoint.TOPLEFT || p == WalkpathPoint.LEFT || p == WalkpathPoint.BOTTOMLEFT;
        }

        private bool IsRight(WalkpathPoint p)
        {
            return p == WalkpathPoint.TOPRIGHT || p == WalkpathPoint.RIGHT || p == WalkpathPoint.BOTTOMRIGHT;
        }

        private bool IsBottom(WalkpathPoint p)
        {
            return p == WalkpathPoint.BOTTOMLEFT || p == WalkpathPoint.BOTTOM || p == WalkpathPoint.BOTTOMRIGHT;
        }

        /// <summary>
        /// Counts every non-corner point as middle, the centre included.
        /// </summary>
        private bool IsMiddle(WalkpathPoint p)
        {
            return p == WalkpathPoint.TOP || p == WalkpathPoint.LEFT || p == WalkpathPoint.CENTER || p == WalkpathPoint.RIGHT || p == WalkpathPoint.BOTTOM;
        }
    }
}
