/*
 * Wanders the rail network at random. m_paths keeps the newest node first, so GetPathAt(0) is Next
 * and older nodes follow. Initialize seeds the list from a station's rail points and grows it,
 * trying the other direction if needed. MoveValue advances one node per Length, and when the list
 * cannot grow, Back turns the train around.
 */
using President.Grid.BuildingHandlers;
using President.Models.Skills;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;

namespace President.Grid
{
    public class TrainRandomMovement : TrainMovement
    {
        /// <summary>
        /// Upper bound on stored nodes; the oldest are dropped beyond it.
        /// </summary>
        private const int MAX_PATH = 10;

        protected LinkedList<IMobPath> m_paths = new LinkedList<IMobPath>();
        protected int m_charaCount = 2;

        private float m_curLength = 0;

        public override IMobPath GetPathAt(int index)
        {
            return m_paths.ElementAtOrDefault(index);
        }

        public override float CurValue
        {
            get { return m_curLength / Length; }
        }

        public bool Initialize(BuildingModel start, int count, Vector3 offset)
        {
            m_charaCount = count;
            var rail = start.def.passiveSkills.OfType<RailwayStationPassiveSkill>().FirstOrDefault();
            if (rail == null)
            {
                return false;
            }
            var np= rail.GetRailPoints(start.rotation, start.pos).Select(p => new RailPath(p)).OfType<IMobPath>().ToList();
            m_paths = new LinkedList<IMobPath>(np);
            // The window needs count + 2 nodes, so growth stops once that many are held.
            while (m_paths.Count < count + 2)
            {
                var next = GetNext();
                if (next == null)
                {
                    break;
                }
                
                m_paths.AddFirst(next);
            }

            if (m_paths.Count < count + 2) // 逆に伸ばしてみる
            {
                // Reversing makes the old tail the head, so GetNext grows the list from the other
                // end.
                m_paths = new LinkedList<IMobPath>(m_paths.Reverse());
                while (m_paths.Count < count + 2)
                {
                    var next = GetNext();
                    if (next == null)
                    {
                        return false;
                    }

                    m_paths.AddFirst(next);
                }
            }

            // A start that touches any closed path is rejected.
            var closed = Trains.I.GetClosedPath().ToList();
            if (m_paths.Any(p => closed.Any(c => p.Equals(c))))
            {
                return false;
            }
            
            Offset = offset;
            // Starting with a full segment means the first MoveValue past zero immediately calls
            // MoveNext.
            m_curLength = Length;
            return true;
        }

        protected override void MoveValue(float value)
        {
            m_curLength += value;

            if (m_curLength > Length)
            {
                m_curLength -= Length;
                var result = MoveNext();
                // On success the leftover is kept, up to Length. On failure progress holds at
                // Length and Back reverses the list.
                m_curLength = result ? Mathf.Min(Length, m_curLength) : Length;
                if (!result)
                {
                    Back(m_charaCount);
                }
            }
        }

        /// <summary>
        /// Copies nodes from index value+1 down to 1, so the oldest becomes the new head. It then
        /// appends a node one step past Current, away from Prev: Current (5,0) and Prev (4,0) give
        /// (6,0). Indices 1 and 2 must be RailPath instances.
        /// </summary>
        private void Back(int value)
        {
            var back = new LinkedList<IMobPath>();
            for (var i = value + 1; i > 0; i--)
            {
                var path = GetPathAt(i);
                if (path != null)
                {
                    back.AddLast(path);
                }
            }

            var current = (RailPath)GetPathAt(1);
            var prev = (RailPath)GetPathAt(2);
            var end = current.GetGridPosition() * 2 - prev.GetGridPosition();
            back.AddLast(new RailPath(end));
            m_paths = back;
        }

        // 伸びる
        private bool MoveNext()
        {
            if (Next.Equals(Current))
            {
                return false;
            }
            // With no fresh neighbour, Next is pushed again, so on the following call Next equals
            // Current and MoveNext returns false.
            var next = GetNext() ?? Next;
            m_paths.AddFirst(next);
            while (m_paths.Count > MAX_PATH)
            {
                m_paths.RemoveLast();
            }
            return true;
        }

        private IMobPath GetNext()
        {
            var closed = Trains.I.GetClosedPath().ToList();
            var nexts = Next.NearPath().ToList();
            // Candidates exclude closed paths and any node already in the list.
            nexts = nexts.Where(p => !closed.Any(c => c.Equals(p)) && !m_paths.Any(c => c.Equals(p))).ToList();

            if (nexts.Count == 0)
            {
                return null;
            }

            if (nexts.Count == 1)
            {
                return nexts.First();
            }

            // With no Current node in the window, the choice is among all candidates.
            if (Current == null)
            {
                return UnityUtils.Choose(nexts);
            }

            return UnityUtils.Choose(nexts.Where(x=>!x.Equals(Current)));
        }
    }
}
