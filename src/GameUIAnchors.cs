using UnityEngine;

/// <summary>
/// The anchor points of the GameUI at the screen's edges and centre; things placed under them
/// keep to their edge whatever the screen's shape. The anchors follow the UI camera.
/// </summary>
public class GameUIAnchors : MonoBehaviour
{
	public tk2dCameraAnchor Center;
	public tk2dCameraAnchor Bottom;
	public tk2dCameraAnchor Right;
	public tk2dCameraAnchor LeftTop;
	public tk2dCameraAnchor LeftBottom;

	public void SetupCamera(Camera camera)
	{
		foreach (var anchor in new[] { Center, Bottom, Right, LeftTop, LeftBottom })
		{
			if (anchor != null)
			{
				anchor.AnchorCamera = camera;
			}
		}
	}
}
