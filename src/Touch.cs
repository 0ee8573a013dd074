/*
 * Mutable copy of a UnityEngine.Touch's fields that code can also build or edit itself.
 */
using UnityEngine;

namespace President
{
	public class Touch
	{
		public Vector2 deltaPosition;
		public float deltaTime;
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
		public int tapCount;

		/// <summary>
		/// Set by neither constructor, so it starts at 0.
		/// </summary>
		public float lastTime;
		public Touch(){}

		public Touch(UnityEngine.Touch t){
			deltaPosition = t.deltaPosition;
			deltaTime = t.deltaTime;
			fingerId = t.fingerId;
			phase = t.phase;
			position = t.position;
			tapCount = t.tapCount;
		}
		

	}
}
