// Stand-in for 2D Toolkit's tk2dCameraAnchor, written from the callers: keeps the camera it is
// anchored to and its offset in pixels; it moves nothing (nothing is drawn).
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField]
	Camera anchorCamera;
	[SerializeField]
	Vector2 anchorOffsetPixels = Vector2.zero;

	public Camera AnchorCamera
	{
		get { return anchorCamera; }
		set { anchorCamera = value; }
	}

	public Vector2 AnchorOffsetPixels
	{
		get { return anchorOffsetPixels; }
		set { anchorOffsetPixels = value; }
	}
}
