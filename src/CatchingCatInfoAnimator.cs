using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slides in, one after the other, the messages told when a cat is caught. Enqueue adds a
/// message; Play shows the queued ones in order, each for DisplayTime seconds, in Text.
/// </summary>
public class CatchingCatInfoAnimator : MonoBehaviour
{
	public TextMesh Text;
	public float DisplayTime = 2f;

	/// <summary>
	/// How far to the right a message starts before it slides in.
	/// </summary>
	public float SlideDistance = 200f;
	public float SlideTime = 0.3f;

	private readonly Queue<string> m_messages = new Queue<string>();
	private bool m_playing;

	public void Enqueue(string message)
	{
		m_messages.Enqueue(message);
	}

	public void Play()
	{
		if (m_playing || !gameObject.activeInHierarchy)
		{
			return;
		}
		StartCoroutine(PlayMessages());
	}

	private IEnumerator PlayMessages()
	{
		m_playing = true;
		var target = Text != null ? Text.transform : transform;
		var home = target.localPosition;
		while (m_messages.Count > 0)
		{
			var message = m_messages.Dequeue();
			if (Text != null)
			{
				Text.SetText(message);
			}
			for (float t = 0f; t < SlideTime; t += Time.deltaTime)
			{
				target.localPosition = home + new Vector3(SlideDistance * (1f - t / SlideTime), 0f, 0f);
				yield return null;
			}
			target.localPosition = home;
			yield return new WaitForSeconds(DisplayTime);
		}
		if (Text != null)
		{
			Text.SetText(string.Empty);
		}
		m_playing = false;
	}
}
