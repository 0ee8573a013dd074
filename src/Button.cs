using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A push button. A click is handed on in two ways: as a message to Receiver (Method is the name
/// of the method called there, with the button's object as argument), and to the OnClicked
/// listeners. A button used as a command (IsCommand) only raises OnClicked.
/// Its colour tints every sprite and text under it.
/// </summary>
public class Button : ButtonBase
{
	public GameObject Receiver;
	public string Method = string.Empty;
	public bool IsCommand = false;

	private Color m_color = Color.white;

	public event Action OnClicked = () => { };

	/// <summary>
	/// Calls handler on each click, instead of a method of a receiver.
	/// </summary>
	public void InjectHandler(Action handler)
	{
		Method = string.Empty;
		OnClicked += handler;
	}

	/// <summary>
	/// Sends each click to the named method of receiver.
	/// </summary>
	public void InjectHandler(GameObject receiver, string method)
	{
		Receiver = receiver;
		Method = method;
	}

	public override void OnClick(GameObject sender)
	{
		base.OnClick(sender);
		if (!IsCommand && Receiver != null && !string.IsNullOrEmpty(Method))
		{
			Receiver.SendMessage(Method, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		OnClicked();
	}

	public Color GetColor()
	{
		return m_color;
	}

	public void SetColor(Color color)
	{
		m_color = color;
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
