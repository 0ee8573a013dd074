/*
 * Goal-directed step generator. Each node holds its cell, the shared goal and the node it came
 * from, and that back link is read only to find the last move. NearPath proposes up to three
 * moves, or four when there is no previous node. It drops a move when the two flank cells beside
 * it hold the same building, then orders the rest by a one-step score that favours closing the gap
 * to the goal and landing on road or bridge.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models;

namespace President.Grid
{
    public class HuntMobPath : IMobPath
    {
        private Vector3 m_current;
        private Vector3 m_goal;
        private HuntMobPath m_prev;
        /// <summary>
        /// Score of the single step into this node. CreateNext starts it at 0 and it is not summed
        /// along the chain.
        /// </summary>
        private int m_score;

        public HuntMobPath(Vector3 goalGrid, HuntMobPath prev = null)
        {
            m_goal = goalGrid;
            m_prev = prev;
        }

        /// <summary>
        /// The flank lookups use the current cell truncated to int: upper at (x, y), lower at (x-1,
        /// y+1), right at (x, y+1), left at (x-1, y).
        /// </summary>
        private BuildingModel upperBuilding
        {
            get { return Session.current.buildings.GetAt((int)m_current.x, (int)m_current.y);}
        }

        private BuildingModel lowerBuilding
        {
            get { return Session.current.buildings.GetAt((int)m_current.x - 1, (int)m_current.y + 1);}
        }

        private BuildingModel rightBuilding
        {
            get { return Session.current.buildings.GetAt((int)m_current.x, (int)m_current.y + 1);}
        }

        private BuildingModel leftBuilding
        {
            get { return Session.current.buildings.GetAt((int)m_current.x - 1, (int)m_current.y);}
        }

        public void Initialize(Vector3 grid)
        {
            m_current = grid;
        }

        public Vector3 GetPosition()
        {
            return GridFacade.GridToWorld(m_current) + new Vector3(0f, -23f, -90f);
        }

        /// <summary>
        /// Doubles the y difference, normalises it and measures it against (-√0.5, -√0.5). The
        /// result is mirrored to 360 minus the angle when the cross z is positive, so it falls in 0
        /// to 360. A scaled direction of (1, 0) gives a raw 135 and a cross z of about 0.707, hence
        /// 225.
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

        public IEnumerable<IMobPath> NearPath()
        {
            // A node at the goal has no successors, which ends that branch.
            if (m_goal == m_current)
                yield break;
            var prevDiff = Vector3.zero;
            if (m_prev != null)
                prevDiff = m_current - m_prev.m_current;

            // The reverse of the last move is never offered. After +x the candidates are +x, +y
            // and -y; after +y they are +y, +x and -x.
            var paths = new List<HuntMobPath>();
            if (prevDiff.x > 0.1f)
            {
                paths.Add(UpperRightPath());
                paths.Add(LowerRightPath());
                paths.Add(UpperLeft());
            }
            else if (prevDiff.x < -0.1f)
            {
                paths.Add(LowerLeftPath());
                paths.Add(LowerRightPath());
                paths.Add(UpperLeft());
            }
            else if (prevDiff.y > 0.1f)
            {
                paths.Add(LowerRightPath());
                paths.Add(UpperRightPath());
                paths.Add(LowerLeftPath());
            }
            else if (prevDiff.y < -0.1f)
            {
                paths.Add(UpperLeft());
                paths.Add(UpperRightPath());
                paths.Add(LowerLeftPath());
            }
            else if (prevDiff.Equals(Vector3.zero))
            {
                paths.Add(UpperRightPath());
                paths.Add(LowerRightPath());
                paths.Add(UpperLeft());
                paths.Add(LowerLeftPath());
            }

            paths = paths.FindAll(x => x != null);
            // Sorts by descending score. List.Sort is not stable, so the order of equal scores is
            // not fixed.
            paths.Sort((a, b) =>
            {
                return b.m_score - a.m_score;
            });

            foreach (var path in paths)
            {
                yield return path;
            }
        }

        /// <summary>
        /// Steps to x+1, or returns null when the upper and right flanks hold the same building. It
        /// gains 5 when the goal's x is larger, loses 5 when it is not but the goal shares this y,
        /// and gains 1 when (x+1, y) is road or bridge.
        /// </summary>
        private HuntMobPath UpperRightPath()
        {
            if (upperBuilding != null && rightBuilding != null && upperBuilding.Equals(rightBuilding))
            {
                return null;
            }

            var path = CreateNext(m_current + new Vector3(1f, 0f, 0f));

            float distance = m_goal.x - m_current.x;
            if (distance > 0)
                path.m_score += 5;
            else if (m_goal.y == m_current.y)
                path.m_score -= 5;
            
            var next0 = Session.current.buildings.GetAt((int)m_current.x + 1, (int)m_current.y);
            if (next0 != null)
            {
                if (next0.IsRoad() || next0.IsBridge())
                {
                    path.m_score += 1;
                }
            }

            return path;
        }

        /// <summary>
        /// Mirrors the x+1 step toward x-1 and is blocked by a shared lower and left building. Its
        /// road bonus reads the left flank, which is the destination (x-1, y).
        /// </summary>
        private HuntMobPath LowerLeftPath()
        {
            if (lowerBuilding != null && leftBuilding != null && lowerBuilding.Equals(leftBuilding))
            {
                return null;
            }

            var path = CreateNext(m_current + new Vector3(-1f, 0f, 0f));

            float distance = m_goal.x - m_current.x;
            if (distance < 0)
                path.m_score += 5;
            else if (m_goal.y == m_current.y)
                path.m_score -= 5;

            var next0 = leftBuilding;
            if (next0 != null)
            {
                if (next0.IsRoad() || next0.IsBridge())
                {
                    path.m_score += 1;
                }
            }

            return path;
        }

        /// <summary>
        /// Steps to y+1 and is blocked by a shared lower and right building. From (2,3) with goal
        /// (2,6), the y gap of 3 gives +5, plus 1 if (2,4) is road or bridge. The x+1 step from
        /// there stays at 0, since the x gap is 0 but the goal's y differs.
        /// </summary>
        private HuntMobPath LowerRightPath()
        {
            if (lowerBuilding != null && rightBuilding != null && lowerBuilding.Equals(rightBuilding))
            {
                return null;
            }

            var path = CreateNext(m_current + new Vector3(0f, 1f, 0f));

            float distance = m_goal.y - m_current.y;
            if (distance > 0)
                path.m_score += 5;
            else if (m_goal.x == m_current.x)
                path.m_score -= 5;

            var next0 = rightBuilding;
            if (next0 != null)
            {
                if (next0.IsRoad() || next0.IsBridge())
                {
                    path.m_score += 1;
                }
            }

            return path;
        }

        /// <summary>
        /// Steps to y-1 and is blocked by a shared upper and left building. It loses 5 only when
        /// the goal is not at a smaller y and shares this x.
        /// </summary>
        private HuntMobPath UpperLeft()
        {
            if (upperBuilding != null && leftBuilding != null && upperBuilding.Equals(leftBuilding))
            {
                return null;
            }

            var path = CreateNext(m_current + new Vector3(0f, -1f, 0f));

            float distance = m_goal.y - m_current.y;
            if (distance < 0)
                path.m_score += 5;
            else if (m_goal.x == m_current.x)
                path.m_score -= 5;

            var next0 = Session.current.buildings.GetAt((int)m_current.x, (int)m_current.y - 1);
            if (next0 != null)
            {
                if (next0.IsRoad() || next0.IsBridge())
                {
                    path.m_score += 1;
                }
            }

            return path;
        }

        private HuntMobPath CreateNext(Vector3 next)
        {
            var p = new HuntMobPath(m_goal, this);
            p.Initialize(next);

            return p;
        }

        /// <summary>
        /// Yields nothing, so this type offers no entry points.
        /// </summary>
        public IEnumerable<IMobPath> GetAllPath(Vector3 grid)
        {
            yield break;
        }

        public void SetOffset(Vector3 offset) { }

        public bool Equals(IMobPath p)
        {
            var hp = p as HuntMobPath;
            if (hp == null)
                return false;

            // Compares only the current cell; goal, score and previous node are ignored.
            return m_current == hp.m_current;
        }

    }
}
