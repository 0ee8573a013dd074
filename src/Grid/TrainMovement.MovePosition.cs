using UnityEngine;
using President.Models;

namespace President.Grid
{
    public abstract partial class TrainMovement
    {
        /// <summary>
        /// Moves the car on by value and gives where it is now and which way it faces. Along a
        /// segment (CurValue 0 to 1) the car goes from Prev's cell to Current's, shifted at each
        /// end for the corner there, and turns from PrevMidAngle through CurAngle to MidAngle.
        /// Afterwards railState tells whether the car is on its last segment (EntryEndPoint) or
        /// on open rail, and stationState whether the segment lies on a station.
        /// charaCount is the length of the train; a car of a train does not use it.
        /// </summary>
        public virtual void MovePosition(float value, int charaCount, out Vector3 position, out float angle)
        {
            MoveValue(value);

            if (Current == null || Prev == null)
            {
                position = Current != null ? Current.GetPosition() + Offset : Offset;
                angle = 0f;
                return;
            }

            var value01 = Mathf.Clamp01(CurValue);
            position = LerpThree(FromPos + PrevOffset, (FromPos + ToPos) * 0.5f, ToPos + CurOffset, value01);
            angle = LerpThreeAngle(
                GetPathAt(3) != null ? PrevMidAngle : CurAngle,
                CurAngle,
                Next != null ? MidAngle : CurAngle,
                value01);

            railState = Next != null && toEnd ? RailState.EntryEndPoint : RailState.InRail;
            stationState = IsOnStation(Current) ? StationState.InStation : StationState.None;
        }

        /// <summary>
        /// The rail cell of path belongs to a station building.
        /// </summary>
        private static bool IsOnStation(IMobPath path)
        {
            var rail = path as RailPath;
            var session = Session.current;
            if (rail == null || session == null || session.buildings == null)
            {
                return false;
            }
            var node = session.buildings.rails.Get(rail.GetGridPosition());
            return node != null && node.building != null && node.building.def.isStation;
        }
    }
}
