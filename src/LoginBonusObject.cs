using UnityEngine;

/// <summary>
/// Something standing on the login bonus screen's round ground (present boxes, the character,
/// trees, clouds...). Each stands at a position along the ground counted in boxes
/// (positionRate) and at a height above it (hight); the ground turns so that basePositionRate
/// is at the top, each box devidedDegree degrees further round. An object turned more than
/// VISIBLE_DEGREE away from the top hides its parts; OnRotateActive is called as it comes back.
/// </summary>
public class LoginBonusObject : MonoBehaviour
{
	/// <summary>
	/// Degrees of ground per box.
	/// </summary>
	public const float devidedDegree = 10f;

	private const float RADIUS = 1000f;
	private const float VISIBLE_DEGREE = 90f;

	/// <summary>
	/// The position at the top of the ground; shared by all objects.
	/// </summary>
	public static float basePositionRate;

	public float positionRate;
	public float hight;
	public float depth;

	private bool m_visible = true;
	private Vector3 m_scale = Vector3.one;
	private tk2dBaseSprite m_sprite;

	/// <summary>
	/// The object's picture, tinted with the time of day (one is added when it has none).
	/// </summary>
	public tk2dBaseSprite Sprite
	{
		get
		{
			if (m_sprite == null)
			{
				m_sprite = GetComponentInChildren<tk2dBaseSprite>(true);
				if (m_sprite == null)
				{
					m_sprite = gameObject.AddComponent<tk2dSprite>();
				}
			}
			return m_sprite;
		}
	}

	public virtual void Setup(float positionRate, float hight, Vector3 localScale)
	{
		this.positionRate = positionRate;
		this.hight = hight;
		m_scale = localScale;
		transform.localScale = localScale;
		UpdatePosition();
	}

	/// <summary>
	/// The object grows out of the ground as rate goes from 0 to 1 (sent by the panel's appear
	/// tween).
	/// </summary>
	public void OnUpdateAppear(float rate)
	{
		transform.localScale = m_scale * rate;
	}

	protected virtual void Update()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		var degree = (positionRate - basePositionRate) * devidedDegree;
		var radian = degree * Mathf.Deg2Rad;
		var r = RADIUS + hight;
		transform.localPosition = new Vector3(Mathf.Sin(radian) * r, Mathf.Cos(radian) * r - RADIUS, depth);
		transform.localRotation = GetRotation(positionRate - basePositionRate);

		var visible = Mathf.Abs(degree) <= VISIBLE_DEGREE;
		if (visible != m_visible)
		{
			m_visible = visible;
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(visible);
			}
			if (visible)
			{
				OnRotateActive();
			}
		}
	}

	/// <summary>
	/// The object's rotation at rate boxes from the top: upright on the ground.
	/// </summary>
	protected virtual Quaternion GetRotation(float rate)
	{
		return Quaternion.Euler(0f, 0f, -rate * devidedDegree);
	}

	protected virtual void OnRotateActive()
	{
	}
}
