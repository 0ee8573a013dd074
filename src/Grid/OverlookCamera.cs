/*
 * Matches this camera's zoom and position to the GridCamera, then calls LocalZ(0) on its
 * transform.
 */
using UnityEngine;

namespace President.Grid
{
	public class OverlookCamera : SingletonBehaviour<OverlookCamera>
	{
		public void FollowGridCamera()
		{
			camera.orthographicSize = GridCamera.Instance.camera.orthographicSize;
			transform.position = GridCamera.Instance.transform.position;
			transform.LocalZ(0);
		}
	}
}
