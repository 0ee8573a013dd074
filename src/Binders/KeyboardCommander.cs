/*
 * Turns a click on this object's Button into a command carrying typed text. The click opens the
 * Keyboard on the same object, and its callback sends the entered text as the argument.
 */
using UnityEngine;

namespace President.Binders
{
    public class KeyboardCommander : Commander
    {
        private Button m_button;
        private void Awake()
        {
            // Both a Button and a Keyboard must be on this object.
            m_button = GetComponent<Button>();
            m_button.Method = string.Empty;
            m_button.OnClicked += _Invoke;
            m_button.IsCommand = true;
        }
        private void _Invoke()
        {
            Keyboard keyboard = m_button.GetComponent<Keyboard>();
            // The result code is ignored, so the text is sent for every result the keyboard
            // reports.
            keyboard.Open((Keyboard.RESULT result, string text) =>
            {
                Invoke(text);
            });
        }
    }
}
