/*
 * Fades an alert out and then destroys it. Start captures the starting color and position, then an
 * iTween value from 1 to 0 over time seconds drives OnUpdateFade and finally OnHide.
 */
using UnityEngine;

public class AlertMessage : MonoBehaviour
{
	[SerializeField]
	private TextMeshHelper textMeshHelper;
	private Vector3 defaultPosition;
	[SerializeField]
	private float time = 2;

	private Color defaultColor = Color.white;

	public void Start()
	{
		if (textMeshHelper != null)
		{
			defaultColor = textMeshHelper.textMesh.color;
		}
		defaultPosition = transform.position;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", time,
			"easetype", iTween.EaseType.easeInQuint,
			"onupdate", "OnUpdateFade",
			"oncomplete", "OnHide"
		));
	}

	/// <summary>
	/// iTween calls this by name. Alpha scales by value, and z runs from -150 at value 1 back to
	/// the start at 0.
	/// </summary>
	private void OnUpdateFade(float value)
	{
		textMeshHelper.SetColor(new Color(defaultColor.r, defaultColor.g, defaultColor.b, defaultColor.a * value));
		transform.position = defaultPosition + new Vector3(0, 0, -value * 150);
	}

	private void OnHide()
	{
		Destroy(gameObject);
	}
}
