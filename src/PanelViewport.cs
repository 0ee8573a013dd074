/*
 * Places this object at a fractional screen position: Viewport gives 0..1 per axis with 0.5 at the
 * centre, mapped into a space 480 units high whose width follows the screen aspect.
 */
using UnityEngine;

public class PanelViewport : MonoBehaviour
{
	//The viewport
	public Vector2 Viewport;
	public const int TARGET_SCREEN_WIDTH = 800;
	public const int TARGET_SCREEN_HEIGHT = 480;

	public static bool IsAspectWide
	{
		// Cross-multiplying compares the screen against 800:480 without division.
		get { return TARGET_SCREEN_HEIGHT * Screen.width > TARGET_SCREEN_WIDTH * Screen.height; }
	}


	public static bool IsAspectTall
	{
		get { return TARGET_SCREEN_HEIGHT * Screen.width < TARGET_SCREEN_WIDTH * Screen.height; }
	}

	void Start()
	{
		SetViewport();
	}

	public void SetViewport()
	{
		Vector3 originalPosition = transform.localPosition;
		// On 1280x720, Viewport (1, 0.5) gives x = 0.5 × 480 × 1280 / 720 ≈ 426.7 and y = 0.
		transform.localPosition = new Vector3((Viewport.x - 0.5f) * 480 * Screen.width / Screen.height, (Viewport.y - 0.5f) * 480, originalPosition.z);
	}
	
	void OnDrawGizmos()
	{
		if (Application.isPlaying == false)
		{
			Vector3 originalPosition = transform.localPosition;
			// Outside play mode, the 800x480 target aspect is used instead of the real screen.
			transform.localPosition = new Vector3((Viewport.x - 0.5f) * 480 * TARGET_SCREEN_WIDTH / TARGET_SCREEN_HEIGHT, (Viewport.y - 0.5f) * 480, originalPosition.z);
		}
	}

	public void Reset()
	{
		SetViewport();
	}
}
