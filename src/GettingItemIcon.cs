using President;
using President.Grid;
using President.Views;
using UnityEngine;

/// <summary>
/// The icon of something the player gets (an item, a building) flying from where it was got to
/// its marker on the UI (the home button, the present box), where it disappears. It starts in
/// the UI (SetupUI) or over the city (SetupGrid: the city point is carried over to the UI).
/// Without a marker it stays where it is, until its own animation removes it
/// (OnDestroyWithoutGoalMaker).
/// </summary>
public class GettingItemIcon : MonoBehaviour
{
	private const float FLIGHT_TIME = 1f;
	private const float FAST_FLIGHT_TIME = 0.5f;

	public GameObject Sprite;
	public GameObject Kirakira;
	public GameObject Halo;

	[SerializeField]
	private TextMesh m_count;

	private TransformMarkerRetriever m_marker;
	private Vector3 m_from;
	private float m_time;
	private bool m_flying;
	private bool m_fast;
	private bool m_developBuilding;

	public void SetMarker(TransformMarkerRetriever marker)
	{
		m_marker = marker;
	}

	public void SetFast(bool fast)
	{
		m_fast = fast;
	}

	/// <summary>
	/// The icon stands for a building being developed.
	/// </summary>
	public void SetDevelopBuilding(bool developBuilding)
	{
		m_developBuilding = developBuilding;
	}

	/// <summary>
	/// Starts at position in the UI; rare icons shine (halo), boundAnim plays the bounce.
	/// </summary>
	public void SetupUI(Camera camera, Vector3 position, int count, bool rare, bool boundAnim = false)
	{
		Setup(position, count, rare);
	}

	/// <summary>
	/// Starts at a point of the city.
	/// </summary>
	public void SetupGrid(GridCamera gridCamera, Vector3 position, int count, bool rare, bool get = false, bool superRare = false)
	{
		var uiCamera = SingletonBehaviour<UICamera>.Instance;
		if (gridCamera != null && uiCamera != null)
		{
			var screen = gridCamera.WorldToScreen(position);
			position = uiCamera.mainCamera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
			position.z = 0f;
		}
		Setup(position, count, rare || superRare);
	}

	private void Setup(Vector3 position, int count, bool rare)
	{
		transform.position = position;
		m_from = position;
		m_time = 0f;
		m_flying = true;
		if (m_count != null)
		{
			m_count.SetText(count > 1 ? "x" + count : string.Empty);
		}
		if (Halo != null)
		{
			Halo.SetActive(rare);
		}
	}

	private void Update()
	{
		if (!m_flying || m_marker == null)
		{
			return;
		}
		var goal = m_marker.Retrieve();
		if (goal == null)
		{
			return;
		}
		m_time += Time.deltaTime;
		var rate = Mathf.Clamp01(m_time / (m_fast ? FAST_FLIGHT_TIME : FLIGHT_TIME));
		transform.position = Vector3.Lerp(m_from, goal.position, rate);
		if (rate >= 1f)
		{
			m_flying = false;
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The end of the icon's own animation when it has no marker to fly to.
	/// </summary>
	public void OnDestroyWithoutGoalMaker()
	{
		Destroy(gameObject);
	}
}
