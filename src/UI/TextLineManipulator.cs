/////////////////////////////////////////
///////// Line Manipulator //////////////
/////////////////////////////////////////

using UnityEngine;

namespace President.UI
{
	[ExecuteInEditMode]
	public class TextLineManipulator :  MonoBehaviour
	{
		/// <summary>
		/// Filled lazily by the textMesh property.
		/// </summary>
		private TextMesh m_textMesh   = null;

		/// <summary>
		/// Half the wrap width: a line breaks once its width exceeds twice this value.
		/// </summary>
		public  float    maxTextWidth = 0;

		private string   m_processedText;
		private string   m_beforeText;
		/// <summary>
		/// Divisor that turns font size into an estimated character width.
		/// </summary>
		private float    m_calcVariable = 10.0f;
		
		private void OnDrawGizmosSelected()
		{
			Gizmos.matrix = this.transform.localToWorldMatrix;
			Gizmos.color = Color.blue;
			
			// The anchor's enum name sets where the gizmo box sits: names ending in Left put it
			// right of the pivot, Right to the left, Center on it.
			TextMesh textMesh = this.GetComponent<TextMesh>();
			float weight = 0;
			if(textMesh.anchor.ToString().EndsWith("Left")) { // Left
				weight = 1;
			}
			else if(textMesh.anchor.ToString().EndsWith("Center")) { // Center
				weight = 0;
			}
			if(textMesh.anchor.ToString().EndsWith("Right")) { // Right
				weight = -1;
			}
			
			// Drawing the gizmo also rewraps the text, after joining the existing lines so old
			// breaks are dropped.
			Process( string.Join(string.Empty,textMesh.text.Split(new char[]{'\n'})) );
			Gizmos.DrawWireCube(Vector3.right * maxTextWidth * weight , new Vector3(maxTextWidth * 2, 10, 0));
		}
		
		protected TextMesh textMesh{
			get{
				if (!this.m_textMesh) {
					this.m_textMesh = this.GetComponent<TextMesh> ();
				}
				return this.m_textMesh;
			}
		}	
			
		void Start(){
			this.m_beforeText = string.Empty;
		}
			
		public string GetProcessedText(string present){
			string result     = string.Empty;
			float  textWidth  = 0;
			int    fontSize   = textMesh.fontSize;
			// Every character gets the same estimated width: font size 20 with character size 1
			// gives 2 units.
			float  charWidth  = (fontSize / m_calcVariable) * textMesh.characterSize;
			char[] itrText    = present.ToCharArray();
			
			for (int i = 0; i < present.Length; i++) {
				// The width is checked before adding the character, so a line can pass the limit;
				// with maxTextWidth 5 and width 2, six characters reach 12 and the seventh starts
				// a new line, counted as one character wide.
				if (textWidth > maxTextWidth * 2) {
					result += "\n" + itrText[i];
					textWidth = charWidth;
				} else {
					result += itrText[i];
					textWidth += charWidth;
				}
			}
			
			// Both are remembered so Update can tell its own output and already-handled input
			// apart from new text.
			this.m_processedText = result;
			this.m_beforeText    = present;
			
			return result;
		}

		public void Process (string present) {
			this.textMesh.text = this.GetProcessedText (present);
		}
		
		void Update() {
			string text = this.textMesh.text;
			// Rewraps only text that is neither the last input nor the last output, so assigning
			// the wrapped result does not trigger another pass.
			if (this.m_beforeText != text && this.m_processedText != text) {
				this.Process (text);
			}
		}
	}
}
