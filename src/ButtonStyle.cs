using UnityEngine;

/// <summary>
/// How a button looks in each state: enabled or not, pressed or not. SetButtonState tints the
/// target's sprites accordingly.
/// </summary>
public class ButtonStyle : MonoBehaviour
{
	public Color normalColor = Color.white;
	public Color pressedColor = new Color(0.8f, 0.8f, 0.8f, 1f);
	public Color disabledColor = Color.gray;

	public void SetButtonState(GameObject target, bool enable, bool pressed)
	{
		var color = !enable ? disabledColor : (pressed ? pressedColor : normalColor);
		foreach (var sprite in target.GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			sprite.color = color;
		}
	}
}
