/*
 * Shows a bound DateTime as text. The value can be converted to local time first, is formatted by
 * LanguageHelper.FormatDateTime, and is written to a TextMesh and a tk2dTextMesh, whichever are
 * present. A text mesh is written only when its text would change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    public class DateTimeBinder : Binder
    {
        [SerializeField]
        private string m_targetPath;

        [SerializeField]
        private bool localTime = false;

        private TextMesh m_textMesh;

        private tk2dTextMesh m_tk2dTextMesh;


        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }
  

        protected override void AwakeImpl()
        {
            m_textMesh = GetComponent<TextMesh>();
            m_tk2dTextMesh = GetComponent<tk2dTextMesh>();
        }

        public override void Refresh()
        {
            object val = GetValue(m_targetPath);
            // A null value leaves the displayed text as it was.
            if(val == null)
            {
                return;
            }

            // Any non-null value must be a boxed DateTime, or the cast throws
            // InvalidCastException.
            DateTime time = (DateTime)val;
            if(localTime)
            {
                // With localTime set, .NET treats a value of Unspecified kind as UTC when
                // converting, and leaves a Local value unchanged.
                time = time.ToLocalTime();
            }
            
            string formatText = LanguageHelper.FormatDateTime(time);
            if (m_textMesh)
            {
                string text = m_textMesh.text;
                // The current text is compared first, so an unchanged string skips SetText.
                if (text != formatText)
                {
                    m_textMesh.SetText(formatText);
                }
            }

            if (m_tk2dTextMesh)
            {
                string text = m_tk2dTextMesh.text;
                if (text != formatText)
                {
                    m_tk2dTextMesh.SetText(formatText);
                }
            }
        }

    }
}
