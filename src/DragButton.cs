using UnityEngine;
using President.Binders;

/// <summary>
/// A control that is dragged. Once a touch has moved DRAG_START pixels from where it went down
/// the control is dragging (m_isDrag) and Base (the control itself when not set) may follow it;
/// meanwhile the panel does not let the touch go for drifting too far. Subclasses move Base and
/// decide what a drag does; DragCommand is the binding command a finished drag sends
/// (_DragCommand), and _ResetPosition puts Base back where it started.
/// </summary>
public class DragButton : Control
{
	private const float DRAG_START = 10f;

	public GameObject Base;

	/// <summary>
	/// How far Base may move from its start, per axis, unless DisableDragRange.
	/// </summary>
	public Vector2 DragRange;
	public bool DisableDragRange = false;

	/// <summary>
	/// With EnableDragLimit, a drag going further than OverDragLimit on an axis is stopped.
	/// </summary>
	public bool EnableDragLimit = false;
	public Vector2 OverDragLimit;

	/// <summary>
	/// How long Base takes to go back to its start after a drag.
	/// </summary>
	public float ReturnDuration = 0.2f;

	[SerializeField]
	protected string DragCommand;

	/// <summary>
	/// Set to keep the control from ever being dragged; it then only takes taps.
	/// </summary>
	public bool IsForceNoMove { get; set; }

	protected bool m_isDrag;
	protected float m_moveSqr;

	/// <summary>
	/// The panel's hold range from before the drag, put back when the touch ends.
	/// </summary>
	protected int m_gameUiSqr;

	public Vector3 DefaultLocalPosition { get; private set; }

	protected virtual void Awake()
	{
		if (Base == null)
		{
			Base = gameObject;
		}
		DefaultLocalPosition = Base.transform.localPosition;
	}

	public override void OnPressed(Vector2 position)
	{
		m_isDrag = false;
		m_moveSqr = 0f;
		var panel = GetComponentInParent<PanelBase>();
		if (panel != null)
		{
			m_gameUiSqr = panel.HoldRangeSqr;
		}
	}

	public override void OnMove(Vector2 beginPosition, Vector2 position)
	{
		if (m_isDrag || IsForceNoMove)
		{
			return;
		}
		if ((position - beginPosition).sqrMagnitude > DRAG_START * DRAG_START)
		{
			m_isDrag = true;
			var panel = GetComponentInParent<PanelBase>();
			if (panel != null)
			{
				panel.HoldRangeSqr = int.MaxValue;
			}
		}
	}

	public override void OnRelease(Vector2 position)
	{
		m_isDrag = false;
		var panel = GetComponentInParent<PanelBase>();
		if (panel != null && panel.HoldRangeSqr == int.MaxValue)
		{
			panel.HoldRangeSqr = m_gameUiSqr;
		}
	}

	/// <summary>
	/// Sends DragCommand to the nearest binding context, then ends the touch.
	/// </summary>
	protected void _DragCommand(Vector2 position)
	{
		var bindingContext = gameObject.GetComponentInParents<BindingContext>();
		if (bindingContext != null && !string.IsNullOrEmpty(DragCommand))
		{
			bindingContext.Invoke(DragCommand, gameObject);
		}
		OnRelease(position);
	}

	protected void _ResetPosition()
	{
		Base.transform.localPosition = DefaultLocalPosition;
	}
}
