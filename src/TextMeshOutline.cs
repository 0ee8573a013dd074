/*
 * Builds an outline or shadow from child TextMesh copies of the main text. Setup destroys earlier
 * copies, then makes one copy for SHADOW and four for any other effect. SetAmount, SetColor and
 * SetText then update all copies by index.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TextMeshOutline : MonoBehaviour
{
	List<TextMesh> m_outlines = new List<TextMesh>();

	static readonly Vector2[] s_dir =
	{
		new Vector2(1, -1),
		new Vector2(1, 1),
		new Vector2(-1, 1),
		new Vector2(-1, -1)
    };

	static System.Text.RegularExpressions.Regex s_removeTagRegex = new System.Text.RegularExpressions.Regex(@"<.*?>");

	void Awake()
	{
	}

	public void Setup(TextMeshHelper helper)
	{
		var text = GetComponent<TextMesh>();

		foreach (var outline in m_outlines) {
			Destroy(outline.gameObject);
		}
		m_outlines.Clear();

		if (helper.textEffect == TextMeshHelper.Effect.SHADOW) {
			var outline = CreateText(text, helper);
			m_outlines.Add(outline);
		}
		else {
			for (int i = 0; i < s_dir.Length; i++) {
				var outline = CreateText(text, helper);
				m_outlines.Add(outline);
			}
		}
	}

	TextMesh CreateText(TextMesh text, TextMeshHelper helper)
	{
		// 本体と同じ設定のテキストを作成。
		GameObject go = new GameObject("__outline");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;

		var copy = go.AddComponent<TextMesh>();
		copy.alignment = text.alignment;
		copy.anchor = text.anchor;
		copy.characterSize = text.characterSize;
		copy.color = helper.outlineColor;
		copy.font = text.font;
		copy.fontSize = text.fontSize;
		copy.fontStyle = text.fontStyle;
		copy.lineSpacing = text.lineSpacing;
		// The copies get an offsetZ 0.01 larger than the original's, so the two sets do not share
		// a depth.
		copy.offsetZ = text.offsetZ + 0.01f;
		copy.tabSize = text.tabSize;
		// The copies start with the original's text; SetText later keeps them in step.
		copy.text = text.text;
		copy.GetComponent<MeshRenderer>().sharedMaterial = text.GetComponent<MeshRenderer>().sharedMaterial;
		copy.gameObject.layer = text.gameObject.layer;

		return copy;
	}

	public void SetAmount(float amount)
	{
		for (int i = 0; i < m_outlines.Count; i++) {
			// Copy i sits at s_dir[i] × amount. The single shadow copy therefore sits at (amount,
			// -amount).
			m_outlines[i].transform.localPosition = s_dir[i] * amount;
		}
	}

	public void SetColor(Color color)
	{
		for (int i = 0; i < m_outlines.Count; i++) {
			m_outlines[i].color = color;
		}
	}

	public void SetText(string text)
	{
		// Markup is stripped so the copies show plain text in the outline colour.
		text = s_removeTagRegex.Replace(text, String.Empty);
		for (int i = 0; i < m_outlines.Count; i++) {
			m_outlines[i].text = text;
		}
	}

}
