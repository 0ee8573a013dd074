/*
 * Moves a mob along a list of path cells, interpolating between successive cell positions plus an
 * offset. An Initialize overload sets the list and the first leg. After that, MovePosition adds
 * distance and calls MoveNext whenever a leg is used up, carrying any excess into the next leg.
 * Reaching the last cell leaves a zero-length leg that is stretched to float.MaxValue, so the mob
 * stays there.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace President.Grid
{
	public class PathMovement : IMobMovement
	{
        protected List<IMobPath> m_path;
		protected int m_index;
        protected float m_curpos;
        protected float m_length;
        protected float m_angle;
        protected Vector3 m_from;
        protected Vector3 m_to;
        protected bool m_isFinihed;

        protected Vector3 m_offset;

        public bool isFinished {
            get { return m_isFinihed; }
        }

        // path : 移動するマス目 from : 移動開始位置 offset : 開始するマス目からのずれ
        public bool Initialize(List<IMobPath> path, Vector3 from, float angle, Vector3 offset)
		{
            if (path.Count < 1)
                return false;

            m_path = path;

            m_from = from;
            m_angle = angle;

            m_offset = offset;
            // The first leg runs from an arbitrary start to the first cell and keeps the caller's
            // angle; this overload does not reset m_index.
            m_to = path[0].GetPosition() + m_offset;
            m_length = ((Vector2)m_to - (Vector2)m_from).magnitude;

            return true;
        }

        public bool Initialize(List<IMobPath> path, Vector3 offset)
		{
            if (path.Count < 2)
                return false;

			m_path = path;
			m_index = 0;

            m_offset = offset;

            m_to = path[0].GetPosition() + m_offset;

            // With m_to at the first cell, MoveNext moves to index 1, so the first leg runs from
            // cell 0 to cell 1.
            MoveNext();
            return true;
		}

		public IMobPath GetCurrentPath() {
            return m_path[m_index];
        }

        // value : 移動する量
        // next : value だけ移動したら次のマス目に移動するか？
        // position : 動いた後の位置
        // angle : マスを移動する方向の強制
        public virtual void MovePosition(float value, bool next, out Vector3 position, out float angle)
		{
            m_curpos += value;

            // Excess distance carries over: with legs of length 1, adding 2.5 at the start leaves
            // 0.5 into the third leg.
            while (m_curpos > m_length) {
                if (next)
                {
                    m_curpos -= m_length;
                    // Set before MoveNext, so it becomes true once the leg just finished ended at
                    // the last cell.
                    m_isFinihed = m_path.Count <= m_index + 1;
                    MoveNext();
                }
                else
                {
                    m_curpos = m_length;
                    break;
                }
            }
            
            position = m_length <= 0 ? m_to : Vector3.Lerp(m_from, m_to, m_curpos / m_length);
            angle = m_angle;
        }

        // 次の目的地を設定
        protected void MoveNext()
        {
            if (m_path.Count > m_index + 1)
                m_index ++;
            
            m_from = m_to;
            m_to = m_path[m_index].GetPosition() + m_offset;

            m_length = ((Vector2)m_to - (Vector2)m_from).magnitude;
            // A zero leg, as at the last cell where the index stops advancing, becomes
            // float.MaxValue so the loop above stops and the position stays at m_to.
            if (Mathf.Abs(m_length) <= float.Epsilon)
                m_length = float.MaxValue;

            if (m_index > 0)
                m_angle = m_path[m_index].GetAngle(m_path [m_index - 1]);
            else {
                // Reached only when the index stays 0. Vector3.Angle here is always 90, and the
                // angle becomes 270 when the leg's y component exceeds its x component.
                var to = new Vector3(m_to.x, m_to.y, 0.0f);
                var from = new Vector3(m_from.x, m_from.y, 0.0f);
                var nowFacingDirection = (to - from).normalized;
                var defaultFacingDirection = new Vector3(1, 1, 0).normalized;
                m_angle = Vector3.Angle(Vector3.forward, defaultFacingDirection);
                if (Vector3.Cross(defaultFacingDirection, nowFacingDirection).z > 0)
                    m_angle = 360 - m_angle;
            }
        }

        public void Back() {}
    }
}
