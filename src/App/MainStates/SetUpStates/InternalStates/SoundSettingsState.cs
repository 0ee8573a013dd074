/*
 * Shows a sound settings panel as an internal state and routes its slider and tap events to the
 * saved preferences and the sound manager. Entering builds a view model over the manager's prefs,
 * subscribes the handlers and shows the panel. Leaving hides that same panel. Back and close both
 * return to OffState.
 */
namespace President.App.MainStates.SetUpStates.InternalStates
{
    using President.Models;
    using President.Networking;
    using President.ViewModels;
    using UnityEngine;

    public class SoundSettingsState : Base
    {
        /// <summary>
        /// Set by EnterImpl and hidden by LeaveImpl.
        /// </summary>
        private BasicPanel m_panel;

        protected override void EnterImpl()
        {
            SoundSettingsViewModel viewModel = new SoundSettingsViewModel(prefs: manager.prefs);

            viewModel.OnRequestBack += OnClose;
            viewModel.OnRequestClose += OnClose;
            viewModel.OnChangeBGMVolume += OnChangeBGMVolume;
            viewModel.OnChangeSEVolume += OnChangeSEVolume;
            viewModel.OnReleaseSE += OnReleaseSE;

            m_panel = panels.Show<BasicPanel>(name:       "SoundSettingsPanel", viewModel: viewModel);
        }

        protected override void OnBack()
        {
            OnClose();
        }

        private void OnClose()
        {
            Enter<OffState>();
        }

        private void OnChangeBGMVolume(float volume)
        {
            // Values below 0.05 snap to exactly zero, so a slider left near its bottom counts as
            // muted. For example, 0.03 is saved as 0 and pauses all sound, while 0.05 stays
            // audible and resumes the current music.
            if (volume < 0.05f)
                volume = 0f;

            Logging.Debug("volume", volume.ToString());
            manager.prefs.BGMVolume = volume;
            Singleton<SoundManager>.Instance.SetBGMVolume(volume);

            if (volume > 0f) SoundManager.I.PlayCurrentBGMs();
            else             SoundManager.I.PauseAll();
        }

        private void OnChangeSEVolume(float volume)
        {
            manager.prefs.SEVolume = volume;
            Singleton<SoundManager>.Instance.SetSEVolume(volume);
        }

        private void OnReleaseSE()
        {
            Singleton<SoundManager>.Instance.PlaySE(cueName:  "001_tap_ok");
        }

        protected override void LeaveImpl()
        {
            panels.Hide(m_panel);
        }
    }
}
