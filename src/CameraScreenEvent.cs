using UnityEngine;
using President.Grid;
using President.Tweening;
using President.Views;

/// <summary>
/// Keeps a balloon of the UI on screen: FrameIn moves the grid camera, when needed, so that the
/// balloon (its box collider, or a fixed margin without one) fits inside the screen when it is
/// shown at the given point of the grid world. Without a grid camera it does nothing.
/// </summary>
public class CameraScreenEvent : MonoBehaviour
{
	/// <summary>
	/// Space kept between the balloon and the screen's edges, in pixels.
	/// </summary>
	[SerializeField]
	private float m_margin = 10f;

	/// <summary>
	/// How long the camera takes to move.
	/// </summary>
	[SerializeField]
	private float m_duration = 0.2f;

	/// <summary>
	/// Frames the balloon where it is now.
	/// </summary>
	public void FrameIn()
	{
		var uiCamera = UICamera.Instance != null ? UICamera.Instance.mainCamera : null;
		if (uiCamera == null)
		{
			return;
		}
		Vector2 screen = uiCamera.WorldToScreenPoint(transform.position);
		FrameInScreen(screen);
	}

	/// <summary>
	/// Frames the balloon shown at worldPosition of the grid.
	/// </summary>
	public void FrameIn(Vector3 worldPosition)
	{
		var gridCamera = GridCamera.Instance;
		if (gridCamera == null)
		{
			return;
		}
		FrameInScreen(gridCamera.WorldToScreen(worldPosition));
	}

	private void FrameInScreen(Vector2 screen)
	{
		var gridCamera = GridCamera.Instance;
		if (gridCamera == null)
		{
			return;
		}

		// Half the balloon's size, in pixels of the screen.
		Vector2 half = Vector2.zero;
		var box = GetComponent<BoxCollider>();
		var uiCamera = UICamera.Instance != null ? UICamera.Instance.mainCamera : null;
		if (box != null && uiCamera != null)
		{
			Vector3 a = uiCamera.WorldToScreenPoint(transform.TransformPoint(box.center - box.size / 2));
			Vector3 b = uiCamera.WorldToScreenPoint(transform.TransformPoint(box.center + box.size / 2));
			half = new Vector2(Mathf.Abs(b.x - a.x) / 2, Mathf.Abs(b.y - a.y) / 2);
		}

		float minX = half.x + m_margin;
		float maxX = Screen.width - half.x - m_margin;
		float minY = half.y + m_margin;
		float maxY = Screen.height - half.y - m_margin;

		Vector2 shift = Vector2.zero;
		if (screen.x < minX) shift.x = screen.x - minX;
		else if (screen.x > maxX) shift.x = screen.x - maxX;
		if (screen.y < minY) shift.y = screen.y - minY;
		else if (screen.y > maxY) shift.y = screen.y - maxY;
		if (shift == Vector2.zero)
		{
			return;
		}

		// The camera moves by the world distance of the overflow.
		Vector2 center = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 delta = gridCamera.ScreenToWorld(center + shift) - gridCamera.ScreenToWorld(center);
		Vector2 current = gridCamera.transform.position;
		gridCamera.MoveTo(current + delta, m_duration, Methods.easeOutSine);
	}
}
