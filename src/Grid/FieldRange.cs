/*
 * Grid element that shows a rectangular area through a FieldMeshCreater. A range tied to a
 * building model follows that model's events for position and rotated shape. A free range shows
 * two drag handles that resize it, snapped to whole cells and clamped to 1 to 5 cells per side.
 * LateUpdate pins the handles to the area's corners by going from grid to world to screen to UI
 * world.
 */
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;
using President.Views;
using President.Models;

namespace President.Grid {
/// <summary>
/// 範囲指定を行うElement
/// </summary>
public class FieldRange : Element
{
	[SerializeField]
	protected FieldMeshCreater m_range;
	[SerializeField]
	protected Controls.DragControl m_leftControl;
	[SerializeField]
	protected Controls.DragControl m_rightControl;
	
	private Models.IBuildingModel m_model;
	private Vector2 m_pos;
	private Vector2 m_shape;

	public FieldMeshCreater Range {
		get {
			return m_range;
		}
	}

	public Models.IBuildingModel model
	{
		get {
			return m_model;
		}
	}
	
	/// @note
	/// Elementクラス内に持たせております
	public override GridLayer layer
	{
		get
		{
			// A range tied to a building sits on BUILDING, and a free range sits on GROUND.
			return m_model == null ? GridLayer.GROUND : GridLayer.BUILDING;
		}
	}
	
	public override Vector2 pos
	{
		get
		{
			return m_pos;
		}
	}
	
	public Vector2 shape
	{
		get
		{
			return m_shape;
		}
	}
	
	public Models.RectArea area
	{
		get {
			return new Models.RectArea(pos, m_shape);
		}
	}

	/// <summary>
	/// With a parent the range sits at the parent's origin and does not listen to the model.
	/// Without one it subscribes to model events and is placed at the model's position under the
	/// facade.
	/// </summary>
	public void Initialize(GridFacade facade, Models.IBuildingModel model, Transform parent)
	{
		m_model = model;
		if(parent != null) {
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
		} else {
			model.OnEvent += HandleEvent;

			transform.parent = facade.transform;
			m_pos = model.pos;
			Reposition();
		}
		// The model must be non-null here, and resize false hides the handles.
		Show(m_model.GetRotatedShape(), false);
	}
	
	public void InitializeWithoutBuilding(Vector2 p, Vector2 s)
	{
		transform.parent = SingletonBehaviour<GridFacade>.Instance.transform;
		m_pos = p;
		Reposition();
		Show(s, true);
	}
	
	public void Show(Vector2 shape, bool resize = false)
	{
		m_shape = shape;
		m_range.SetSize(shape);
		if(m_leftControl != null) {
			m_leftControl.gameObject.SetActive(resize);
			// The handlers are assigned rather than added, so repeated Show calls never stack
			// them.
			m_leftControl.OnDragMove = OnLeftResize;
		}
		if(m_rightControl != null) {
			m_rightControl.gameObject.SetActive(resize);
			m_rightControl.OnDragMove = OnRightResize;
		}
	}
	
	protected void LateUpdate()
	{
		if(m_leftControl != null && m_leftControl.gameObject.activeInHierarchy) {
			// Handles sit half a cell outside the area: with pos (3,4) and shape (2,2), left is at
			// grid (2.5,3.5) and right at (4.5,5.5). z is zeroed to keep them on the UI plane.
			var pos = GridToUIWorld(m_pos - Vector2.one * 0.5f);
			pos.z = 0.0f;
			m_leftControl.transform.position = pos;
		}
		if(m_rightControl != null && m_rightControl.gameObject.activeInHierarchy) {
			var pos = GridToUIWorld(m_pos + m_shape - Vector2.one * 0.5f);
			pos.z = 0.0f;
			m_rightControl.transform.position = pos;
		}
	}
	
	static private Vector2 ScreenToGrid(Vector2 screen)
	{
		Vector2 world = SingletonBehaviour<GridCamera>.Instance.ScreenToWorld(screen);		
		Vector3 p = GridFacade.WorldToGrid(world);
		return p;
	}
	
	static private Vector2 UIWorldToGrid(Vector3 uipos)
	{
		Vector3 screen = SingletonBehaviour<UICamera>.Instance.mainCamera.camera.WorldToScreenPoint(uipos);
		return ScreenToGrid(screen);
	}
	
	static private Vector3 GridToUIWorld(Vector2 grid)
	{
		Vector3 world = GridFacade.GridToWorld(grid);
		Vector2 screen = SingletonBehaviour<GridCamera>.Instance.WorldToScreen(world);
		return SingletonBehaviour<UICamera>.Instance.mainCamera.camera.ScreenToWorldPoint(screen);
	}
	
	void OnLeftResize(Vector2 begin, Vector2 p)
	{
		// The right handle stays fixed and the left edge moves. With right at (6,6) and the
		// pointer at (3,3), the shape becomes (3,3) at position (3,3). With the pointer at (0,0),
		// the diff (6,6) clamps to (5,5) and the position becomes (1,1).
		Vector2 pos = ScreenToGrid(p) + Vector2.one * 0.5f;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		Vector2 right = UIWorldToGrid(m_rightControl.transform.position) + Vector2.one * 0.5f;
		Vector2 diff = right - pos;
		diff.x = Mathf.Round(diff.x);
		diff.y = Mathf.Round(diff.y);
		m_shape.x = Mathf.Round(Mathf.Clamp(diff.x, 1.0f, 5.0f));//ダイアログ表示数合わせるため5にしているよ
		m_shape.y = Mathf.Round(Mathf.Clamp(diff.y, 1.0f, 5.0f));
		m_range.SetSize(m_shape);
		SetPosition(pos + diff - m_shape);
	}
	
	void OnRightResize(Vector2 begin, Vector2 p)
	{
		// The left handle stays fixed; the shape is the pointer cell minus the left corner,
		// clamped to 1 to 5 cells.
		Vector2 pos = ScreenToGrid(p) + Vector2.one * 0.5f;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		Vector2 left = UIWorldToGrid(m_leftControl.transform.position) + Vector2.one * 0.5f;		
		m_shape = pos - left;
		m_shape.x = Mathf.Round(Mathf.Clamp(m_shape.x, 1.0f, 5.0f));//ダイアログ表示数合わせるため5にしているよ
		m_shape.y = Mathf.Round(Mathf.Clamp(m_shape.y, 1.0f, 5.0f));
		m_range.SetSize(m_shape);
		SetPosition(left);
	}
	
	protected void OnDestroy()
	{
		// Subscription happens only in Initialize's parentless branch; removing a handler that was
		// never added does nothing.
		if(m_model != null) {
			m_model.OnEvent -= HandleEvent;
		}
	}

	/// <value>The z offset.</value>
    public override float zOffset
    {
        get { return 0.1f; }
    }

	private void HandleEvent(Models.BuildingModel.Event evt)
	{
		// Any building event re-reads the position and rotated shape, and Show with its default
		// hides the resize handles.
		m_pos = evt.source.pos;
		Reposition();
		Show(evt.source.GetRotatedShape());
	}

	public Color color
	{
		set { m_range.SetColor(value); }
	}


	public void SetPosition(Vector3 position)
	{
		m_pos = position;
		Reposition();
		// Calling LateUpdate here moves the handles in the same frame instead of one frame later.
		LateUpdate();
	}

	public void Blink(float time)
	{
		m_range.SetBlink(time);
	}

	public void SetVisible(bool visible)
	{
		m_range.SetVisible(visible);
	}

	public void SetMaterial(Material mat)
	{
		m_range.SetMaterial(mat);
	}
}
} // namespace Grid
