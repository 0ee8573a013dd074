using UnityEngine;

namespace President.Binders
{
    public class ClickCommander : Commander
    {
        [SerializeField]
        protected bool m_isArgs;
        /// <summary>
        /// Hooks both a Button and a ButtonToggle if both are present, so one object can send the
        /// command from either; a ButtonToggle alone (which is a Button too) is hooked once.
        /// </summary>
        protected void Awake()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.Method = string.Empty;
                button.IsCommand = true;
                // With m_isArgs the command receives this GameObject as its argument; otherwise it
                // receives null.
                if (m_isArgs)
                {
                    button.OnClicked += delegate() { Invoke(gameObject);};
                }
                else
                {
                    button.OnClicked += Invoke;
                }
            }

            ButtonToggle buttonToggle = GetComponent<ButtonToggle>();
            if (buttonToggle != null && buttonToggle != button)
            {
                buttonToggle.Method = string.Empty;
                buttonToggle.IsCommand = true;
                if (m_isArgs)
                {
                    buttonToggle.OnClicked += delegate() { Invoke(gameObject); };
                }
                else
                {
                    buttonToggle.OnClicked += Invoke;
                }
            }
        }

        /// <summary>
        /// Replaces the command name sent on later clicks.
        /// </summary>
        public void Set(string command)
        {
            m_command = command;
        }
    }
}
