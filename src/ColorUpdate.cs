using UnityEngine;

/// <summary>
/// Sets one colour on every sprite and text under its object.
/// </summary>
public class ColorUpdate : MonoBehaviour
{
	public void SetColor(Color color)
	{
		foreach (var sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			sprite.color = color;
		}
		foreach (var text in GetComponentsInChildren<TextMesh>(true))
		{
			text.color = color;
		}
	}
}
