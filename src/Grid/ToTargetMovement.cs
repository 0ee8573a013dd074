/*
 * Path movement toward a target that starts from an explicit position instead of the first cell.
 */
using UnityEngine;

using System.Collections.Generic;

namespace President.Grid
{
	public class ToTargetMovement : PathMovement
    {
        // 指定した場所に移動する移動

		public ToTargetMovement() : base() { }

        public bool Initialize(List<IMobPath> path, Vector3 startPos, Vector3 offset)
        {
            if (path.Count == 0)
                return false;

            m_path = path;
            m_index = 0;
            m_offset = offset;

            m_to = startPos;

            // With more than one cell the index moves to 1, so the first leg runs from startPos to
            // the second cell.
            MoveNext();

            return m_length <= float.MaxValue / 2; // 距離が無限の場合移動しない
        }
    }
}
