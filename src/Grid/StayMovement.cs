/*
 * Keeps a mob at a fixed position plus offset with a fixed angle, ignoring movement amounts.
 */
using UnityEngine;

namespace President.Grid
{
    public class StayMovement : IMobMovement
    {
        // 動かない
        
        private Vector3 m_pos;
        private float m_angle;
        protected Vector3 m_offset;

        public StayMovement(Vector3 pos, Vector3 offset, float angle) {
            m_pos = pos;
            m_angle = angle;
            m_offset = offset;
        }

        public IMobPath GetCurrentPath() {
            // A staying mob reports no current path, so callers receive null.
            return null;
        }

        public void MovePosition(float value, bool next, out Vector3 position, out float angle)
        {
            position = m_pos + m_offset;
            angle = m_angle;
        }

        public void Back() { }
    }
}
