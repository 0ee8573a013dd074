/*
 * Moves a train along a chain of rail nodes, which subclasses expose as a window through
 * GetPathAt. Index 0 is the node ahead, 1 the node being entered, 2 the node just left, and higher
 * indices are older nodes. Positions, headings and small turn offsets are all derived from that
 * window plus Offset. Progress along one segment is a length that MoveValue advances and CurValue
 * reports relative to Length.
 */
using President.Grid.BuildingHandlers;
using President.Models.Skills;
using UnityEngine;
using President.Models;

namespace President.Grid
{
    public abstract partial class TrainMovement
    {
        /// <summary>
        /// One segment's length in the units MoveValue adds; CurValue divides by it, so 50 moved
        /// reads as 0.5.
        /// </summary>
        public static readonly float Length = 100.0f;

        /// <summary>
        /// Next, Current and Prev call GetPathAt on every read, so they follow the window as it
        /// shifts.
        /// </summary>
        public IMobPath Next { get { return GetPathAt(0); } }
        public IMobPath Current { get { return GetPathAt(1); } }
        public IMobPath Prev { get { return GetPathAt(2); } }

        /// <summary>
        /// FromPos uses Prev and ToPos uses Current, so the segment runs from window index 2 toward
        /// index 1.
        /// </summary>
        protected Vector3 FromPos { get { return Prev.GetPosition() + Offset; } }
        protected Vector3 ToPos { get { return Current.GetPosition() + Offset; } }

        /// <summary>
        /// LerpAngle takes the shorter way round, so 350 and 10 give 0 rather than 180.
        /// </summary>
        protected float MidAngle { get { return Mathf.LerpAngle(CurAngle, NextAngle, 0.5f); } }
        protected float PrevMidAngle { get { return Mathf.LerpAngle(PrevAngle, CurAngle, 0.5f); } } 

        /// <summary>
        /// Each heading is asked of a node with the node one step older as its argument; PrevAngle
        /// therefore needs index 3.
        /// </summary>
        protected float PrevAngle { get { return Prev.GetAngle(GetPathAt(3)); } } 
        protected float CurAngle { get { return Current.GetAngle(Prev); } } 
        protected float NextAngle { get { return Next.GetAngle(Current); } }

        protected Vector3 CurOffset { get { return GetOffset(CurAngle, NextAngle); } } 
        protected Vector3 PrevOffset { get { return GetOffset(PrevAngle, CurAngle); } }

        abstract public IMobPath GetPathAt(int index);

        /// <summary>
        /// Only six turn pairs get a fixed offset, and every other pair, straight runs included,
        /// gives zero. The tests use exact float equality, so an angle such as 89.999 falls
        /// through. For example, heading 0 then 90 gives (0,-10,0).
        /// </summary>
        public Vector3 GetOffset(float curAngle, float nextAngle)
        {
            var offset = Vector3.zero;

            if (curAngle.Equals(0f) && nextAngle.Equals(90f))
            {
                offset = new Vector3(0, -10, 0);
            }
            else if (curAngle.Equals(270f) && nextAngle.Equals(180f))
            {
                offset = new Vector3(0, -10, 0); 
            }
            else if (curAngle.Equals(90f) && nextAngle.Equals(180f))
            {
                offset = new Vector3(-20, 0, 0);
            }
            else if (curAngle.Equals(0f) && nextAngle.Equals(270f))
            {
                offset = new Vector3(-20, 0, 0);
            }
            else if (curAngle.Equals(270f) && nextAngle.Equals(0f))
            {
                offset = new Vector3(20, 0, 0);
            }
            else if (curAngle.Equals(180f) && nextAngle.Equals(90f))
            {
                offset = new Vector3(20, 0, 0);
            }

            return offset;
        }

        /// <summary>
        /// For value 0.25 this is Lerp(zero, mid, 0.5), and for 0.75 it is Lerp(mid, one, 0.5); a
        /// value of exactly 0.5 lands on mid.
        /// </summary>
        protected static Vector3 LerpThree(Vector3 zero, Vector3 mid, Vector3 one, float value)
        {
            return value < 0.5f ?
                Vector3.Lerp(zero, mid, value * 2) :
                Vector3.Lerp(mid, one, (value - 0.5f) * 2);
        }

        protected static float LerpThreeAngle(float zero, float mid, float one, float value)
        {
            return value < 0.5f ?
                Mathf.LerpAngle(zero, mid, value * 2) :
                Mathf.LerpAngle(mid, one, (value - 0.5f) * 2);
        }

        public enum StationState
        {
            None = 0,
            InStation = 1,
        }

        public enum RailState
        {
            None = 0,
            /// <summary>
            /// InRail shares the value 0 with None, so the two compare equal.
            /// </summary>
            InRail = None,
            EntryEndPoint = 1,
            EndPoint = 2,
        }

        public StationState stationState;
        public RailState railState;

        public Vector3 Offset;

        public abstract float CurValue { get; }

        protected abstract void MoveValue(float value);
        
        /// <summary>
        /// True when Next and Current are the same node, which both subclasses use to mark that the
        /// route cannot go further.
        /// </summary>
        public bool toEnd { get { return (Current.Equals(Next)); } }

        /// <summary>
        /// True only when the window reaches at least five nodes back.
        /// </summary>
        public bool hasPrevAngle { get { return !(GetPathAt(4) == null); } }
    }
}
