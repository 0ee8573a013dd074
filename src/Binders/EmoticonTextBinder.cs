/*
 * Extends TextBinder: when a TextMesh is present, the base text is passed through
 * EmoticonManager.ConvertEmoticonText with the value 2f.
 */
using UnityEngine;

namespace President.Binders
{
    public class EmoticonTextBinder : TextBinder
    {
        protected override string GetText()
        {
            string value = base.GetText();

            if (m_textMesh != null)
            {
                value = EmoticonManager.ConvertEmoticonText(m_textMesh, value, 2f);
            }
            
            return value;
        }
    }
}
