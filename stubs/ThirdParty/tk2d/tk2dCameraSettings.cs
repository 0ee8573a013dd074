// Stand-in for 2D Toolkit's tk2dCameraSettings, written from the callers: the settings a
// tk2dCamera gives its Unity camera (viewport rect, orthographic size).
using UnityEngine;

[System.Serializable]
public class tk2dCameraSettings
{
	public float orthographicSize = 10f;
	public Rect rect = new Rect(0, 0, 1, 1);
}
