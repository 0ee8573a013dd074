/*
 * Moves a mob from cell to cell by random choice among neighboring paths that MobController does
 * not list as closed. MovePosition advances along the current leg and calls MoveNext on overflow,
 * which picks the next cell through GetNext. Back reverses the current leg in place. Initialize
 * must be called first to set the starting leg.
 */
using System;
using System.Linq;

using UnityEngine;

namespace President.Grid
{
    // ランダムに次の場所を決める移動
    public class RandomMovement : IMobMovement
    {
        protected Vector3 FromPos;
        protected Vector3 ToPos;
        protected float Angle;
        protected Vector3 Offset;

        protected IMobPath Prev;
        protected IMobPath Current;

        protected float Length;
        private float m_curpos;

        public RandomMovement() { }

        public bool Initialize(Vector3 from, IMobPath start, Vector3 offset, float angle)
        {
            FromPos = from;
            ToPos = start.GetPosition() + offset;
            Offset = offset;
            Angle = angle;

            Length = ((Vector2)ToPos - (Vector2)FromPos).magnitude;
            // A zero length becomes 1 to avoid dividing by zero; with equal endpoints the
            // interpolation still stays at ToPos.
            if (Math.Abs(Length) <= 0f)
                Length = 1;
            Prev = null;
            Current = start;
            return true;
        }

        public IMobPath GetCurrentPath() {
            return Current;
        }

        public void MovePosition(float value, bool next, out Vector3 position, out float angle)
        {
            m_curpos += value;

            while (m_curpos > Length)
            {
                if (!next)
                {
                    m_curpos = Length;
                    break;
                }

                m_curpos -= Length;
                MoveNext();
            }

            position = Vector3.Lerp(FromPos, ToPos, m_curpos / Length);
            angle = Angle;
        }

        private void MoveNext()
        {
            var prev = Current;
            Current = GetNext();

            Prev = prev;

            FromPos = ToPos;
            ToPos = Current.GetPosition() + Offset;

            // When GetNext stays on the same cell, the angle is kept rather than computed from a
            // cell to itself.
            Angle = (Current == prev) ? Angle : Current.GetAngle(prev);

            Length = ((Vector2)ToPos - (Vector2)FromPos).magnitude;
            if (Math.Abs(Length) <= 0f)
                Length = 1;
        }

        // 次の移動場所を選ぶ
        // 行き止まりだったら戻る
        private IMobPath GetNext()
        {
            // With no open neighbor it stays put. With exactly one it takes it, even if that is
            // Prev, which turns the mob back at a dead end. Otherwise it picks randomly among the
            // neighbors other than Prev.
            var nearpaths = Current.NearPath().Where(np => !Singleton<MobController>.I.GetClosedPath().Any(cp => cp.Equals(np)) ).ToList();
            if (nearpaths.Count == 0)
                return Current;

            if (nearpaths.Count == 1)
                return nearpaths.First();

            if (Prev == null)
                return UnityUtils.Choose(nearpaths);

            return UnityUtils.Choose(nearpaths.Where(x => !x.Equals(Prev)));
        }

        public void Back()
        {
            if (Prev == null)
                return;

            var swap = FromPos;
            FromPos = ToPos;
            ToPos = swap;

            // Mirrors progress so the position is unchanged: with Length 4 and progress 1,
            // progress becomes 3 along the swapped leg.
            m_curpos = Length - m_curpos;

            Angle = Prev.GetAngle(Current);
            var swapPath = Current;
            Current = Prev;
            Prev = swapPath;
        }
    }
}
