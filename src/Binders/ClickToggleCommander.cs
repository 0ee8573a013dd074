/*
 * Sends this object's command with no argument when its ButtonToggle is clicked; Set replaces the
 * command name.
 */
using UnityEngine;

namespace President.Binders
{
    public class ClickToggleCommander : Commander
    {
        private void Awake()
        {
            // A ButtonToggle on the same object is required here.
            ButtonToggle button = GetComponent<ButtonToggle>();
            button.Method = string.Empty;
            button.OnClicked += Invoke;
            button.IsCommand = true;
        }

        public void Set(string command)
        {
            m_command = command;
        }
    }
}
