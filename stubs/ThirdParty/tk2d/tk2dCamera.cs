// Stand-in for 2D Toolkit's tk2dCamera, written from the callers: a camera laid out for a native
// resolution. The screen shows the native area scaled to fit (the whole native area stays visible),
// so ScreenExtents is the native area grown to the screen's aspect, in native units, with the
// native area's lower left corner at the origin. It draws nothing.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera s_instance;

	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	public bool forceResolutionInEditor;

	[SerializeField]
	tk2dCameraSettings cameraSettings = new tk2dCameraSettings();

	/// <summary>The first tk2dCamera enabled.</summary>
	public static tk2dCamera Instance
	{
		get { return s_instance; }
	}

	public tk2dCameraSettings CameraSettings
	{
		get { return cameraSettings; }
	}

	public Camera ScreenCamera
	{
		get { return GetComponent<Camera>(); }
	}

	/// <summary>The resolution rendered to, in pixels.</summary>
	public Vector2 TargetResolution
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	public Rect NativeScreenExtents
	{
		get { return new Rect(0, 0, nativeResolutionWidth, nativeResolutionHeight); }
	}

	public Rect ScreenExtents
	{
		get
		{
			Vector2 target = TargetResolution;
			float fit = Mathf.Min(target.x / nativeResolutionWidth, target.y / nativeResolutionHeight);
			float width = target.x / fit;
			float height = target.y / fit;
			return new Rect((nativeResolutionWidth - width) * 0.5f, (nativeResolutionHeight - height) * 0.5f, width, height);
		}
	}

	void OnEnable()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}
	}

	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}
}
