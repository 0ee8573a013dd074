/*
 * Single-button alert. It sets GameUI's isAlert flag in Awake and clears it on OK. It records the
 * background, text and button layout in Awake. Each Update then grows the sliced background by
 * however much the text bounds exceed their recorded size, and moves the OK button down by half
 * the extra height. The layout never shrinks below, or rises above, the recorded one.
 */
using System;
using UnityEngine;

namespace President.Views
{
    public class PanelGeneralAlert : Panel
    {
        [SerializeField]
        TextMesh m_message;

        /// <summary>
        /// Null when Foreground is not a tk2dSlicedSprite; resizing is then skipped and only the
        /// button moves.
        /// </summary>
        tk2dSlicedSprite slicedBg;

        [SerializeField]
        Button okButton;

        /// <summary>
        /// Baselines captured once in Awake. The message text present at that moment defines the
        /// size that causes no growth.
        /// </summary>
        Vector2 defaultBGSize = Vector2.zero;
        Vector2 defaultTextSize = Vector2.zero;
        Vector3 defaultOkButtonPos = Vector3.zero;

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check.
        /// </summary>
        public event Action OnOk = () => { };

        public bool dontHideAutomatically
        {
            get;
            set;
        }

        void Ok()
        {
            if (!dontHideAutomatically)
            {
                // Attached to PanelHided so OnOk runs once the hide finishes. With
                // dontHideAutomatically set, the panel stays and OnOk runs at once.
                PanelHided += () => { OnOk(); };
                Hide();
            }
            else
            {
                OnOk();
            }

            // The flag is cleared on both paths.
            GameUI.Instance.isAlert = false;
        }

        public string message
        {
            set { m_message.SetText(value); }
        }

        void Awake()
        {
            slicedBg = this.Foreground as tk2dSlicedSprite;
            if (slicedBg != null)
            {
                defaultBGSize = slicedBg.dimensions;
            }

            defaultTextSize = new Vector2(m_message.renderer.bounds.size.x, m_message.renderer.bounds.size.y);

            defaultOkButtonPos = okButton.transform.localPosition;

            GameUI.Instance.isAlert = true;
        }

        protected override void Update()
        {
            base.Update();

            Vector2 textSizeDelta;
            // If the text is 40 units taller than at Awake, the background grows 40 taller and the
            // button moves down 20. Text smaller than the baseline leaves both at their defaults.
            textSizeDelta = new Vector2(m_message.renderer.bounds.size.x, m_message.renderer.bounds.size.y) - defaultTextSize;

            if (slicedBg != null)
            {
                slicedBg.dimensions = new Vector2(
                    Mathf.Max(defaultBGSize.x, defaultBGSize.x + textSizeDelta.x),
                    Mathf.Max(defaultBGSize.y, defaultBGSize.y + textSizeDelta.y));
            }

            okButton.transform.localPosition = new Vector3(
                defaultOkButtonPos.x,
                Mathf.Min(defaultOkButtonPos.y, defaultOkButtonPos.y - (textSizeDelta.y * 0.5f)),
                defaultOkButtonPos.z);
        }
    }
}
