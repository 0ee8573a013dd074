/*
 * Sends the command when a Button or ButtonToggle on this object is clicked. The argument is the
 * serialized Param string, or the GameObject itself when Param is empty.
 */
using UnityEngine;

namespace President.Binders
{
    public class ClickWithParamCommander : Commander
    {
        [SerializeField]
        protected string Param;

        /// <summary>
        /// Each of the two components is hooked only if it is present, so an object with just one
        /// of them still works.
        /// </summary>
        private void Awake()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.Method = string.Empty;
                button.OnClicked += Click;
                button.IsCommand = true;
            }

            ButtonToggle toggle = GetComponent<ButtonToggle>();
            if (toggle != null)
            {
                toggle.Method = string.Empty;
                toggle.OnClicked += Click;
                toggle.IsCommand = true;
            }

        }

        public void Set(string command)
        {
            m_command = command;
        }


        void Click()
        {
            // Both a null and an empty Param fall back to passing the GameObject.
            if (string.IsNullOrEmpty(Param))
            {
                Invoke(gameObject);
                
            }
            else
            {
                Invoke(Param);
            }
        }
    }
}
