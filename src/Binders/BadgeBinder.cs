/*
 * Shows a bound count as a badge. A count of zero or less hides the background; otherwise the
 * count is formatted into the child text and passed to the Animator. A rise in the count fires the
 * "Updated" trigger and clears "Checked", and a rise in the second bound value sets "Checked".
 * Both values are kept for the next comparison.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    /// <summary>
    /// バッジ表示を行うBinder.
    /// バッジの値を数値として表示します.
    /// </summary>
    public class BadgeBinder : Binder
    {
        [SerializeField] protected string m_targetPath;

        [SerializeField] protected string m_checkTargetPath;

        [SerializeField] protected string m_format = "{0}";

        [SerializeField] protected tk2dBaseSprite m_background;

        private tk2dTextMesh m_text;

        public Color m_color = Color.red;

        private int m_value;
        private int m_check;

        private Animator m_animator;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }

        protected override void AwakeImpl()
        {
            m_text = GetComponentInChildren<tk2dTextMesh>();
            m_animator = GetComponent<Animator>();
        }

        public override void Refresh()
        {
            // 必要なもの以外非表示になっていれば Refresh() を実行しない
            if (!gameObject.activeInHierarchy) { return; }

            int value = GetValue<int>(m_targetPath);
            int check = GetValue<int>(m_checkTargetPath);

            // バッジ数が 0 ならば非表示
            if (value <= 0)
            {
                m_background.gameObject.SetActive(false);
                return;
            }

            m_background.gameObject.SetActive(true);

            // m_value is not updated while the badge is hidden, so a count that goes 3, then 0,
            // then 3 again fires no trigger; only exceeding the last shown value does.
            if (value > m_value)
            {
                m_animator.SetTrigger("Updated");
                m_animator.SetBool("Checked", false);
            }
            if (check > m_check)
            {
                m_animator.SetBool("Checked", true);
            }

            m_value = value;
            m_check = check;
            m_animator.SetInteger("Value", m_value);
            m_text.SetText(string.Format(m_format, m_value));
        }

        /// <summary>
        /// Reapplies m_color to the background on any frame where something else has changed its
        /// color.
        /// </summary>
        protected void Update()
        {
            if (m_background.color != m_color)
            {
                m_background.color = m_color;
            }
        }
    }
}
