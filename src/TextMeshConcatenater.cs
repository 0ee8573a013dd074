/*
 * Lays the LineBreak texts out in one row centred on this object. Start forces every centre or
 * right anchor to its left variant, so each local X marks a left edge, and then lays out once.
 * RequestUpdate defers a relayout to LateUpdate, so several requests in one frame run once.
 */
using UnityEngine;
using President.Binders;
using President.UI;

public class TextMeshConcatenater : MonoBehaviour
{
	[SerializeField]
	LineBreak[] m_lineBreaks;

    [SerializeField]
	float m_spacing;

	bool m_update;

	void Start()
	{
		foreach (var lb in m_lineBreaks) {
			var tm = lb.GetComponent<TextMesh>();
			if (tm) {
				switch (tm.anchor) {
				case TextAnchor.UpperCenter:
				case TextAnchor.UpperRight:
					tm.anchor = TextAnchor.UpperLeft;
					break;
				case TextAnchor.MiddleCenter:
				case TextAnchor.MiddleRight:
					tm.anchor = TextAnchor.MiddleLeft;
					break;
				case TextAnchor.LowerCenter:
				case TextAnchor.LowerRight:
					tm.anchor = TextAnchor.LowerLeft;
					break;
				}
			}
		}

		UpdatePosition();
	}

	public void UpdatePosition()
	{
		var px = 0f;
		foreach (var lb in m_lineBreaks) {
			lb.transform.localPosition = new Vector3(px, 0, 0);
			// Example: widths 40 and 60 with spacing 10 place the texts at 0 and 50, and px ends
			// at 120.
			px += lb.textWidth + m_spacing;
		}

		// Shifts the row left by half of px; the example above moves to -60 and -10.
		var dx = -px * 0.5f;
		foreach (var lb in m_lineBreaks) {
			lb.transform.Translate(dx, 0f, 0f);
		}
	}

	public void RequestUpdate()
	{
		m_update = true;
	}

	void LateUpdate()
	{
		if (m_update) {
			UpdatePosition();
			m_update = false;
		}
	}
}
