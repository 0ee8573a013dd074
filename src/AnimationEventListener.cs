using UnityEngine;

/// <summary>
/// Sits on an animated object and hands its animation events on to SendTarget. An event calls
/// Send with "Method" or "Method:argument"; the target's Method is then called, with the
/// argument as a string when there is one (e.g. "DispMessage:3" on a DispSubtitle).
/// </summary>
public class AnimationEventListener : MonoBehaviour
{
	public GameObject SendTarget;

	public void Send(string message)
	{
		if (SendTarget == null || string.IsNullOrEmpty(message))
		{
			return;
		}
		int separator = message.IndexOf(':');
		if (separator < 0)
		{
			SendTarget.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			SendTarget.SendMessage(message.Substring(0, separator), message.Substring(separator + 1), SendMessageOptions.DontRequireReceiver);
		}
	}
}
