/*
 * Edits the stored search name: Start attaches a RenameManager and shows the session's saved name,
 * a tap opens the keyboard with the current name, and SetText trims the result, displays it, saves
 * it back to the session and moves the cursor.
 */
using UnityEngine;
using System.Collections;
using President.Models;

namespace President
{
    public class BuildingSearchInput : MonoBehaviour
    {
        [SerializeField]
        TextMesh m_inputText;
        [SerializeField]
        GameObject m_cursor;
		
		private RenameManager m_rename;
        private string m_inputName = string.Empty;
		
		void Start()
		{
			m_rename = m_inputText.gameObject.AddComponent<RenameManager>();
			SetText(Session.current.storageSearchName);
		}

        /// <summary>
        /// タップした
        /// </summary>
        public void OnInputName()
        {
			m_rename.KeyboardOpen(m_inputName, SetText);
        }

        /// <summary>
        /// テキストを設定
        /// </summary>
        void SetText(string text)
        {
            m_inputName = PanelAgreement.TrimNameString(text);
            m_inputText.SetText(m_inputName);
            Session.current.storageSearchName = m_inputName;
            StartCoroutine(SetCursorPosition());
        }

        /// <summary>
        /// カーソルの表示位置を調整
        /// </summary>
        IEnumerator SetCursorPosition()
        {
            // Waits one frame so the text mesh's renderer bounds reflect the new text before the
            // cursor is placed at its right edge.
            yield return null;
            var pos = m_cursor.transform.position;
            pos.x = m_inputText.renderer.bounds.max.x;
            m_cursor.transform.position = pos;
        }
    }
}
