/*
 * Moves a mob along a straight line from its start point with a sine-shaped vertical bob. Once
 * Back is called, it instead flies straight along random headings and draws a new heading each
 * time the accumulated step total passes 100.
 */
using UnityEngine;

namespace Assets.President.Grid.Mob.Movements
{
    public class FlyMovement : global::President.Grid.IMobMovement
    {
        protected Vector3 m_vec;
        protected float m_duration;
        protected Vector3 m_last;
        protected float m_lastOffset;
        protected bool m_backed;

        public FlyMovement(Vector3 from, Vector3 to)
        {
            m_vec = (to - from).normalized;
            m_last = from;
        }

        public global::President.Grid.IMobPath GetCurrentPath()
        {
            return null;
        }

        public void MovePosition( float value, bool next, out Vector3 position, out float angle)
        {
            m_duration += value;
            var f = !m_backed ? Mathf.Sin(m_duration / 100f) : 0;
            var v0 = m_vec*value;
            // Adding only the change in offset keeps the height at minus 50 times
            // sin(duration/100) relative to the straight path; e.g. duration 157 gives about minus
            // 50.
            position = m_last + v0 + new Vector3(0f, (m_lastOffset - f)*50f);
            angle = 0;
            m_last = position;
            m_lastOffset = f;
            // Back resets m_duration and m_lastOffset, so each new heading starts without a
            // vertical jump.
            if (m_duration > 100 && m_backed)
            {
                Back();
            }
        }

        public void Back()
        {
            var f = Random.Range(0f, Mathf.PI*2f);
            m_vec = new Vector3(Mathf.Cos(f), Mathf.Sin(f), 0f);
            m_duration = 0f;
            m_lastOffset = 0f;
            m_backed = true;
        }
    }
}
