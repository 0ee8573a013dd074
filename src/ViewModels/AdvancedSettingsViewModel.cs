/*
 * Settings screen that reads current values from the PlayerPrefsModel held by the SetUpViewModel
 * base and reports user changes as events, without writing the prefs itself. The slider handlers
 * clamp their value to the 0 to 1 range before raising. The toggle handlers ignore their argument,
 * raise a parameterless event and then call SetDirty. The two visual-quality toggles first ask for
 * confirmation through GameUI.
 */
using President.Models;
using System;
using System.Text;
using UnityEngine;

namespace President.ViewModels
{
    public class AdvancedSettingsViewModel : SetUpViewModel
    {
        public event Action<float> OnChangeSavePower;
        public event Action<float> OnChangeSaveMemory;
        public event Action OnChangeHideAreaEffect;
        public event Action OnChangeHideShareCamera;
        public event Action OnChangeHideActiveSkillEffect;
        public event Action OnChangeVisualControl;
        public event Action OnChangeUIVisualControl;
        public event Action OnChangeHideLevelUpBalloon;
        public event Action OnChangeSkillBalloonEffect;

        public AdvancedSettingsViewModel(PlayerPrefsModel prefs)
            : base(prefs, null)
        {
        }

        protected void OnSavePowerRate(object value)
        {
            // The unboxing cast needs a boxed float; a boxed double or int throws
            // InvalidCastException. Clamp01 then turns 1.3 into 1 and -0.2 into 0 before listeners
            // see the value.
            var power = (float)value;
            power = Mathf.Clamp01(power);

            OnChangeSavePower.SafeInvoke(power);
        }

        protected void OnSaveMemory(object value)
        {
            var memory = (float)value;
            memory = Mathf.Clamp01(memory);

            OnChangeSaveMemory.SafeInvoke(memory);
        }
        /// <summary>
        /// The event carries no new value, so listeners must derive the new state themselves, for
        /// example by flipping the stored pref.
        /// </summary>
        protected void OnHideAreaEffect(object value)
        {
            OnChangeHideAreaEffect.SafeInvoke();
            SetDirty();
        }

        protected void OnHideShareCamera(object value)
        {
            OnChangeHideShareCamera.SafeInvoke();
            SetDirty();
        }

        protected void OnHideActiveSkillEffect(object value)
        {
            OnChangeHideActiveSkillEffect.SafeInvoke();
            SetDirty();
        }

        protected void OnVisualControl(object value)
        {
            var confirmMessage = GameString.GetString(Message.Common_msg.PERFOMANCE_VISUAL_SETTING_CONFIRM);
            // Only the confirm callback raises the event and refreshes, and the cancel callback
            // does nothing, so declining leaves the setting and the view unchanged.
            GameUI.Instance.ShowConfirmPanel(confirmMessage, () =>
            {
                OnChangeVisualControl.SafeInvoke();
                SetDirty();
            }, () =>
            {
            });
        }

        protected void OnUIVisualControl(object value)
        {
            var confirmMessage = GameString.GetString(Message.Common_msg.PERFOMANCE_VISUAL_SETTING_CONFIRM);
            GameUI.Instance.ShowConfirmPanel(confirmMessage, () =>
            {
                OnChangeUIVisualControl.SafeInvoke();
                SetDirty();
            }, () =>
            {
            });
        }

        protected void OnHideLevelUpBalloon(object value)
        {
            OnChangeHideLevelUpBalloon.SafeInvoke();
            SetDirty();
        }

        protected void OnSkillBalloonEffect(object value)
        {
            OnChangeSkillBalloonEffect.SafeInvoke();
            SetDirty();
        }

        public float savePowerRate
        {
            get { return m_playerPrefs.SavePowerRate; }
        }

        public float saveMemoryRate
        {
            get { return m_playerPrefs.SaveMemoryRate; }
        }

        /// <summary>
        /// Returns the negation of HideAreaEffect, so true means the effect is shown;
        /// isHideShareCamera and isHideActiveSkillEffect below follow the same inversion.
        /// </summary>
        public bool isHideAreaEffect
        {
            get { return !m_playerPrefs.HideAreaEffect; }
        }

        public bool isHideShareCamera
        {
            get { return !m_playerPrefs.hideShareCamera; }
        }

        public bool isHideActiveSkillEffect
        {
            get { return !m_playerPrefs.hideActiveSkillEffect; }
        }

        public bool isHighVisual
        {
            get { return m_playerPrefs.isHighVisual; }
        }

        public bool isUIHighVisual
        {
            // Reads a static member of PlayerPrefsModel, not the instance held in m_playerPrefs.
            get { return PlayerPrefsModel.isUIHighVisual; }
        }

        public bool isHideLevelUpBalloon
        {
            // Unlike the other isHide getters, this returns viewLevelUpBalloon without negating
            // it.
            get { return m_playerPrefs.viewLevelUpBalloon; }
        }

        public bool enableHighVisualSetting
        {
            // False on devices that LODManager flags as lower.
            get { return !Singleton<LODManager>.I.isLowerDevice; }
        }

        public bool isSkillBalloonEffect
        {
            get { return m_playerPrefs.skillBalloonEffect; }
        }
    }
}
