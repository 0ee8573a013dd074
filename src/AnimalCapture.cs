using System;
using System.Collections;
using UnityEngine;

namespace President
{
	/// <summary>
	/// The photo of a caught animal: it shows the captured picture, flies to the given position
	/// and, once there, calls back and removes itself.
	/// </summary>
	public class AnimalCapture : MonoBehaviour
	{
		[SerializeField]
		private Renderer m_photo;

		[SerializeField]
		private float m_time = 1.0f;

		public void Setup(Vector3 pos, Action onComplete, Texture2D tex)
		{
			m_photo.material.mainTexture = tex;
			StartCoroutine(Fly(pos, onComplete));
		}

		private IEnumerator Fly(Vector3 pos, Action onComplete)
		{
			iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", m_time, "easetype", iTween.EaseType.easeOutQuad));
			yield return new WaitForSeconds(m_time);
			onComplete();
			Destroy(gameObject);
		}
	}
}
