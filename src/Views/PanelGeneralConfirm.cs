/*
 * Base confirmation panel with a message, up to two OK buttons and a cancel action. Setting a
 * button message writes its label and deactivates that button's sprite object. Ok, Ok2 and Cancel
 * all go through callback. Callback either hides first and runs the handler after the hide
 * completes, or, when dontHideAutomatically is set, runs it immediately and leaves the panel up.
 * The boost confirmation subclasses reuse callback and the button setters.
 */
using UnityEngine;
using System;

namespace President.Views
{
    public class PanelGeneralConfirm : Panel
    {
        [SerializeField]
        protected TextMesh m_message;

        [SerializeField]
        protected TextMeshHelper m_okButtonText;
        [SerializeField]
        protected GameObject m_okButtonSprite;
        [SerializeField]
        protected TextMeshHelper m_ok2ButtonText;
        [SerializeField]
        protected GameObject m_ok2ButtonSprite;

        /// <summary>
        /// Each event starts with an empty handler, so callback never receives a null delegate.
        /// </summary>
        public event Action OnOk = () => { };
        public event Action OnOk2 = () => { };
        public event Action OnCancel = () => { };

        /// <summary>
        /// When true, handlers run at once and the panel stays visible until something else hides
        /// it.
        /// </summary>
        public bool dontHideAutomatically
        {
            get;
            set;
        }

        public string message
        {
            set { m_message.SetText(value); }
        }

        public void Awake()
        {
            // Unity's object check skips unassigned references. Labels are emptied so no template
            // text shows until a caller sets one.
            if (m_okButtonText)
            {
                m_okButtonText.SetText(string.Empty);
            }
            if (m_ok2ButtonText)
            {
                m_ok2ButtonText.SetText(string.Empty);
            }
        }

        public string buttonMessageOk
        {
            set
            {
                if (m_okButtonText)
                {
                    m_okButtonText.SetText(value);
                }
                // Giving a button text deactivates its sprite object so the text replaces it.
                // Clearing the text later does not reactivate the sprite.
                if (m_okButtonSprite)
                {
                    m_okButtonSprite.SetActive(false);
                }
            }
        }

        public string buttonMessageOk2
        {
            set
            {
                if (m_ok2ButtonText)
                {
                    m_ok2ButtonText.SetText(value);
                }
                if (m_ok2ButtonSprite)
                {
                    m_ok2ButtonSprite.SetActive(false);
                }
            }
        }

        protected void Ok()
        {
            callback(OnOk);
        }

        protected void Ok2()
        {
            callback(OnOk2);
        }

        protected void Cancel()
        {
            callback(OnCancel);
        }

        protected void callback(Action act)
        {
            if (!dontHideAutomatically)
            {
                // The handler is deferred through PanelHided so it runs only after the panel has
                // hidden.
                PanelHided += () => { act(); };
                Hide();
            }
            else
            {
                act();
            }
        }
    }
}
