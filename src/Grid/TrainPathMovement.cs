/*
 * Follows a fixed route of buildings. ConvertBuildingPath turns the route into a list of rail
 * nodes, and m_currentPath indexes the node ahead, with older nodes at lower indices. MoveValue
 * fills segments and advances that index, clamping at the list's last element, where MovePosition
 * sets EndPoint. Initialize or UpdatePath must succeed before any movement.
 */
using President.Grid.BuildingHandlers;
using President.Models.Skills;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;

namespace President.Grid
{
    public class TrainPathMovement : TrainMovement
    {
        private List<RailPath> m_paths = new List<RailPath>();
        private int m_charaCount;
        private int m_currentPath;
        private float m_curLength;

        public bool Initialize(List<BuildingModel> path, int charaCount, Vector3 offset)
        {
            m_charaCount = charaCount;

            m_paths = ConvertBuildingPath(path);
            if (m_paths == null)
            {
                return false;
            }

            // Starting at charaCount + 1 leaves enough older nodes behind; with charaCount 2, Next
            // is element 3 and GetPathAt(3) is element 0.
            m_currentPath = m_charaCount + 1;

            Offset = offset;

            return true;
        }

        public bool UpdatePath(List<BuildingModel> path)
        {
            var paths = ConvertBuildingPath(path);
            if (paths == null)
            {
                return false;
            }
            m_paths = paths;
            
            m_currentPath = m_charaCount + 1;

            // Only UpdatePath resets progress; Initialize leaves m_curLength as it was.
            m_curLength = 0;
            return true;
        }

        /// <summary>
        /// Requires at least two buildings, and the first must carry a RailwayStationPassiveSkill,
        /// because First and path[1] would throw otherwise.
        /// </summary>
        private static List<RailPath> ConvertBuildingPath(List<BuildingModel> path)
        {
            var fp  = path[0];
            var paths = fp.def.passiveSkills.OfType<RailwayStationPassiveSkill>().First().GetRailPoints(fp.rotation, fp.pos).Select(p=>new RailPath(p)).ToList();
            var tpath = paths.Last().NearPath().OfType<RailPath>().Select(np => fp.parent.rails.Get(np.GetGridPosition()));
            // If no rail node next to the last station point belongs to the second building, the
            // station points are reversed so the list ends on the side facing it.
            if (tpath.All(nb => nb.building != path[1]))
            {
                paths.Reverse();
            }
            
            var queue = new Queue<BuildingModel>(path);

            var current = queue.Dequeue();

            while (queue.Count > 0)
            {
                var next = queue.Peek();

                var test = paths.Last().NearPath().OfType<RailPath>().Select(np => new { path = np, node = fp.parent.rails.Get(np.GetGridPosition()) }).ToList();
                // Stepping into the next building is preferred; it then becomes current and leaves
                // the queue.
                var tpath1 = test.FirstOrDefault(n => n.node.building == next);
                if (tpath1 != null)
                {
                    current = queue.Dequeue();
                    paths.Add(tpath1.path);
                    continue;
                }
                

                // Otherwise the route stays inside the current building on a node not yet listed;
                // if there is none, the route cannot be built and null is returned.
                var tpath2 = test.FirstOrDefault(n => n.node.building == current && paths.All(p => !n.path.Equals(p)));
                if (tpath2 == null)
                {
                    return null;
                }

                paths.Add(tpath2.path);
            }

            // After the last building is reached, the list keeps extending through it until no
            // unused neighbour remains inside it.
            while (true)
            {
                var test = paths.Last().NearPath().OfType<RailPath>().Select(np => new { path = np, node = fp.parent.rails.Get(np.GetGridPosition()) }).ToList();
                var next = test.FirstOrDefault(n => n.node.building == current && paths.All(p => !n.path.Equals(p)));
                if (next == null)
                {
                    break;
                }
                paths.Add(next.path);
            }

            // Repeating the last node makes Next equal Current at the end, so toEnd becomes true
            // there.
            paths.Add(paths.Last());
            
            return paths;
        }

        public override IMobPath GetPathAt(int index)
        {
            // Window indices count backwards from m_currentPath; with m_currentPath 5, index 2
            // reads element 3, and out-of-range indices give null.
            var at = m_currentPath - index;
            if (m_paths == null)
            {
                return null;
            }

            return at < 0 || at >= m_paths.Count ? null : m_paths[at];
        }

        public override float CurValue
        {
            get { return m_curLength / Length; }
        }

        protected override void MoveValue(float value)
        {
            m_curLength += value;
            // Overflow carries into the next segment, capped at Length: 90 plus 30 leaves 20. When
            // no further element exists, progress is held at Length.
            if (m_curLength > Length)
            {
                if (m_paths.Count > m_currentPath + 1)
                {
                    m_currentPath++;
                    m_curLength = Mathf.Min(Length, m_curLength - Length);
                }
                else
                {
                    m_curLength = Length;
                }
            }
        }

        public override void MovePosition(float value, int charaCount, out Vector3 position, out float angle)
        {
            base.MovePosition(value, charaCount, out position, out angle);
            // MoveValue's clamp leaves progress at exactly Length on the last element, which is
            // the only state that sets EndPoint.
            if (m_curLength.Equals(Length) && m_currentPath == m_paths.Count - 1)
            {
                railState = RailState.EndPoint;
            }
        }
    }
}
