/*
 * Spawns text alerts as children of this object. AddMessage clones the fixed AlertMessage prefab
 * at this object's position. The world and screen overloads clone the floating prefab and place it
 * in UI space. Every path writes the message into each TextMesh under the clone.
 */
using System;
using UnityEngine;
using President.Grid;
using President.Tweening;

public class AlertLog : Singleton<AlertLog>
{
	public AlertMessage AlertMessage;
	public AlertMessage FloatAlertMessage;

	public void AddMessageWithTween(String message)
	{
		var alert = AddMessage(message);
		alert.GetComponent<TextMesh>().color = Color.green;
		alert.PlayTween(0);
	}

	public AlertMessage AddMessage(String message)
	{
		// The as-cast yields null when the clone is not an AlertMessage, and the caller then gets
		// null with nothing set up.
		var alert = Instantiate(AlertMessage, transform.position, Quaternion.identity) as AlertMessage;
		if (alert == null)
		{
			return null;
		}

		var gameObject = alert.gameObject;
		gameObject.transform.parent = transform;
		var texts = gameObject.GetComponentsInChildren<TextMesh>();
		foreach (var text in texts)
		{
			text.SetText(message);
		}

		return alert;
	}

	public AlertMessage AddMessage(String message, Vector3 world)
	{
		var screen = GridCamera.Instance.camera.WorldToScreenPoint(world);
		var pos = new Vector2(screen.x, screen.y);
		return AddScreenMessage(message, pos);
	}

	public AlertMessage AddScreenMessage(String message, Vector2 screen)
	{
		// Keeps the alert in the middle third horizontally: on a 900-pixel screen x is clamped to
		// 300..600, so x = 100 becomes 300.
		float oneThirdWidth = Screen.width / 3f;
		screen.x = Mathf.Clamp(screen.x, oneThirdWidth, Screen.width - oneThirdWidth);
		// The clamped point is mapped through the UI camera, and z is zeroed to put the alert on
		// the UI plane.
		var uip = DisplayManager.Instance.UICamera.ScreenToWorldPoint(screen);
		uip.z = 0;
		var alert = Instantiate(FloatAlertMessage, transform.position, Quaternion.identity) as AlertMessage;
		if (alert == null)
		{
			return null;
		}

		var gameObject = alert.gameObject;
		gameObject.transform.parent = transform;
		gameObject.transform.position = uip;
		var texts = gameObject.GetComponentsInChildren<TextMesh>();
		foreach (var text in texts)
		{
			text.SetText(message);
		}
		return alert;
	}
}
