/*
 * Fades the camera blur in and out according to whether the panel manager asks for blur. Update
 * compares that request with m_blurEnabled and starts an iTween from the current amount toward 1
 * or 0, which calls UpdateAmount by name. Every frame, the amount times m_targetSize becomes the
 * blur size.
 */
using UnityEngine;
using President.Models;
using President.Tweening;
using President.Views;
using President.ViewModels;

namespace President.Grid
{
	public class GridCameraBlurController : MonoBehaviour
	{
		private float m_currentAmount;
		private Blur m_blur;

		/// <summary>
		/// Tracks the requested direction; unlike m_blur.enabled it turns false as soon as the
		/// fade-out begins.
		/// </summary>
		private bool m_blurEnabled;

		[SerializeField]
		private float m_targetSize = 3f;

		[SerializeField]
		private float m_enabledDuration = 0.2f;

		[SerializeField]
		private float m_disableDuration = 0.2f;


		public float amount { get { return m_currentAmount; } }

		public bool isEnabled
		{
			get
			{
				return m_blur.enabled;
			}
		}

		private void Awake()
		{
			m_blur = GetComponent<Blur> ();
			m_blur.enabled = false;
		}

		private bool ShouldEnable()
		{
			return SingletonBehaviour<PanelManager>.Instance.NeedBlur;
		}

		private void Update()
		{
			// With the default target size of 3, an amount of 0.5 mid-fade gives a blur size of
			// 1.5.
			m_blur.blurSize = m_currentAmount * m_targetSize;

			if (!m_blurEnabled && ShouldEnable ()) 
			{
				EnableBlur ();
			}
			else if (m_blurEnabled && !ShouldEnable ())
			{
				DisableBlur ();
			}
		}

		private void UpdateAmount(float value)
		{
			m_currentAmount = value;
		}

		private void EnableBlur()
		{
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SetUseBlur (true);

			m_blurEnabled = true;
			m_blur.enabled = true;
			// Stopping the running tween first lets a fade reverse from wherever it is and keeps
			// an unfinished fade-out from later running _DisableBlur.
			iTween.Stop (gameObject);
			iTween.ValueTo (gameObject, iTween.Hash ("from", m_currentAmount, "to", 1, "time", m_enabledDuration, "onupdate", "UpdateAmount"));
		}

		private void DisableBlur()
		{
			m_blurEnabled = false;
			iTween.Stop (gameObject);
			iTween.ValueTo (gameObject, iTween.Hash ("from", m_currentAmount, "to", 0, "time", m_disableDuration, "onupdate", "UpdateAmount", "oncomplete", "_DisableBlur"));
		}

		/// <summary>
		/// Runs only when the fade-out tween completes, so the blur component stays on while the
		/// amount falls to 0.
		/// </summary>
		private void _DisableBlur()
		{
			m_blur.enabled = false;
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SetUseBlur (false);
		}
	}
}
