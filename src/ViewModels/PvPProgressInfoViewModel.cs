/*
 * Shows a queue of PvP progress messages one at a time. A MULTI_EVENT_MESSAGE from the watched
 * user opens the panel, but only while no bet is running and the panel is hidden. Its parameter
 * supplies the message array and an optional sound file name, and the first message is shown while
 * the sound plays. OnMessageEnd advances one message after a 5 second delay and hides the panel
 * after the last one.
 */
using UnityEngine;
using President.Models;

namespace President.ViewModels
{
    /// <summary>
    /// PVPの進行状況
    /// </summary>
    public class PvPProgressInfoViewModel : ViewModel
    {
        private UserModel m_user;
        private int m_index;
        private string[] m_messages = new string[0];

        public PvPProgressInfoViewModel(UserModel user)
        {
            m_user = user;
            m_user.OnEvent += OnUserModelEvent;
        }

        public override void Dispose()
        {
            m_user.OnEvent -= OnUserModelEvent;
        }

        private void OnUserModelEvent(UserModel.Event e)
        {
            if (Session.current.isBet) { return; }
            // Messages that arrive while a queue is already showing are dropped, not queued.
            if (e.type == UserModel.EventType.MULTI_EVENT_MESSAGE && !shouldShow)
            {
                shouldShow = true;
                m_index = 0;

                // The parameter must be an object array holding the messages at element 0 and the
                // sound file name at element 1.
                var data = e.param as object[];
                m_messages = data[0] as string[];
                var fileName = data[1] as string;

                SetDirty();
                PlaySE(fileName);
            }
        }

        private void OnMessageEnd()
        {
            UnityUtils.InvokeAfterSeconds(GameUI.Instance, 5f, () =>
            {
                // Pre-increments before comparing. For example, with 3 messages the third end call
                // moves the index to 3 and hides the panel.
                if (m_messages.Length <= ++m_index)
                {
                    shouldShow = false;
                }

                SetDirty();
            });
        }

        private void PlaySE(string fileName)
        {
            if (fileName == null)
            {
                // A null name falls back to a fixed default sound.
                fileName = "013_e_roulette_end";
            }
            SoundManager.I.PlaySE(fileName, -1f, 0f, false);
        }

        public bool shouldShow { get; private set; }

        public string message
        {
            // Returns empty while hidden, so the index, which may now be past the end, is never
            // used.
            get { return !shouldShow ? string.Empty : m_messages[m_index]; }
        }
    }
}
