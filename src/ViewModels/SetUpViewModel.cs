/*
 * Backs the settings screen. The volume sliders report raw values that are clamped to 0..1 and
 * passed to the volume events. Current volumes come from the player prefs model, and the stopper
 * and security toggles come from the optional settings model. Most command events start with an
 * empty handler, so the view can raise them with no subscriber attached. The two volume events and
 * OnReleaseSE have no default handler.
 */
using System;
using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// 設定画面
	/// </summary>
	public class SetUpViewModel : BasicViewModel
	{
        public event Command OnStopper = () => { };

        public event Command OnSecurity = () => { };
        public event Action<float> OnChangeBGMVolume;
		public event Action<float> OnChangeSEVolume;
		public event Command OnReleaseSE;
		public event Command OnAccount = () => { };
		public event Command OnProfile = () => { };
		public event Command OnPush = () => { };
		public event Command OnAdvancedSettings = () => { };
		public event Command OnSerial = () => { };
		public event Command OnClearCache = () => { };
		public event CommandWithArg OnSavePower = (object arg) => { };
		public event Command OnTermsOfService = () => { };
		public event Command OnPrivacyPolicy = () => { };
		public event Command OnGoldTos = () => { };
        public event Command OnComTrans = () => { };
		public event Command OnPayment = () => { };
		public event Command OnLicense = () => { };
		public event Command OnInquiry = () => { };
		public event Command OnGoldSummary = () => { };
		public event Command OnGachaRule = () => { };

		public SetUpViewModel(PlayerPrefsModel playerPrefs, SettingModel settings = null)
		{
			m_playerPrefs = playerPrefs;
			m_settings = settings;
		}

		private void OnSlideBGM(object value)
		{
			var volume = (float)value;
			// Slider values outside 0..1 are clamped, e.g. 1.3 becomes 1 and -0.2 becomes 0.
			volume = UnityEngine.Mathf.Clamp01(volume);
			OnChangeBGMVolume(volume);
		}

		private void OnSlideSE(object value)
		{
			var volume = (float)value;
			volume = UnityEngine.Mathf.Clamp01(volume);
			OnChangeSEVolume(volume);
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

		public bool isStopperEnabled
		{
			get
			{
				// Reads false when no settings model was passed to the constructor.
				return m_settings != null && m_settings.enableStopper;
			}
		}

		public bool isSecurityEnabled
		{
			get
			{
				return m_settings != null && m_settings.enableSecurity;
			}
		}

		protected PlayerPrefsModel m_playerPrefs;
		protected SettingModel m_settings;
	}
}
