/*
 * Exposes the stored BGM and SE volumes from player preferences and passes slider changes out as
 * clamped volumes through two events.
 */
using System;
using President.Models;
using UnityEngine;

namespace President.ViewModels
{
	public class SoundSettingsViewModel : SetUpViewModel
	{
		public Command OnReleaseSE;

		public event Action<float> OnChangeBGMVolume;
		public event Action<float> OnChangeSEVolume;

		public SoundSettingsViewModel(PlayerPrefsModel prefs) : base(prefs, null)
		{
		}

		private void OnSlideBGM(object value)
		{
			float vol = (float)value;
			// Clamp01 keeps the value within 0..1, so a slider reading of 1.2 is passed on as 1.
			vol = Mathf.Clamp01(vol);
			OnChangeBGMVolume(vol);
		}

		private void OnSlideSE(object value)
		{
			float vol = (float)value;
			vol = Mathf.Clamp01(vol);
			OnChangeSEVolume(vol);
		}

		public float bgm
		{
			get
			{
				return m_playerPrefs.BGMVolume;
			}
		}

		public float se
		{
			get
			{
				return m_playerPrefs.SEVolume;
			}
		}
	}
}
