using System;
using UnityEngine;

namespace President.Controls
{
	/// <summary>
	/// A handle that is dragged: OnDragMove gets the touch-down point and the current point
	/// (screen pixels) while the touch moves.
	/// </summary>
	public class DragControl : Control
	{
		public Action<Vector2, Vector2> OnDragMove;

		public override void OnMove(Vector2 beginPosition, Vector2 position)
		{
			if (OnDragMove != null)
			{
				OnDragMove(beginPosition, position);
			}
		}
	}
}
