/*
 * Keeps overlong single-line text inside a box of width 2 × maxTextWidth by sliding the object
 * instead of wrapping or scaling. It measures the text each frame: summed glyph widths for a
 * TextMesh, or tk2d's mesh dimensions. Left-anchored text moves left by the overflow and
 * right-anchored text moves right. Centered text, or text that fits, goes back to the position
 * captured in Awake.
 */
using UnityEngine;
using System.Text;
using System.Linq;

namespace President.UI
{
    public class LineMove : MonoBehaviour
    {
        /// <summary>
        /// Divisor for characterSize in the width measure and the gizmo box height.
        /// </summary>
        float m_calcVariable = 10f;

        // 지정된 수치를 벗어나면 위치를 옮긴다.
        public float maxTextWidth;
        
        TextAnchor m_anchor;

        /// <summary>
        /// Every shift is applied relative to this, so running Process each frame never builds up
        /// an offset.
        /// </summary>
        Vector3    m_defaultPosition;
        public bool isLeftAnchor
        {
            get { return m_anchor == TextAnchor.UpperLeft  || m_anchor == TextAnchor.MiddleLeft || m_anchor == TextAnchor.LowerLeft; }
        }

        public bool isRightAnchor
        {
            get { return m_anchor == TextAnchor.UpperRight || m_anchor == TextAnchor.MiddleRight || m_anchor == TextAnchor.LowerRight; }
        }

        public bool isCenterAnchor
        {
            // Anything not left or right counts as center, which Process never moves.
            get { return !isLeftAnchor && !isRightAnchor; }
        }

        void OnDrawGizmosSelected() {
            // Dividing out localScale makes the gizmo box match maxTextWidth in parent units.
            Gizmos.matrix = transform.localToWorldMatrix * Matrix4x4.Scale(transform.localScale).inverse;
            Gizmos.color = Color.blue;

            var tm = GetComponent<TextMesh>();
			var t2tm = GetComponent<tk2dTextMesh>();

			float mod = 0f;
			if (tm != null && tm.anchor.ToString().EndsWith("Left") || t2tm != null && t2tm.anchor.ToString().EndsWith("Left"))
                mod = 1;
			else if (tm != null && tm.anchor.ToString().EndsWith("Center") || t2tm != null && t2tm.anchor.ToString().EndsWith("Center"))
                mod = 0;

			if (tm != null && tm.anchor.ToString().EndsWith("Right") || t2tm != null && t2tm.anchor.ToString().EndsWith("Right"))
                mod = -1;


            Gizmos.DrawWireCube(Vector3.right * maxTextWidth * mod, new Vector3(maxTextWidth * 2, m_calcVariable, 0));
        }
        TextMesh textMesh;
		tk2dTextMesh tk2dTextMesh;

		/// <summary>
		/// Prefers a TextMesh and falls back to a tk2dTextMesh for both text and anchor.
		/// </summary>
		void Awake ()
		{
            textMesh = GetComponent<TextMesh>();
            m_defaultPosition = transform.localPosition;

			if (textMesh == null) {
				tk2dTextMesh = GetComponent<tk2dTextMesh>();
				m_anchor = tk2dTextMesh.anchor;
            }
			else {
			    m_anchor = textMesh.anchor;
			}
        }

        public void Process() {
			int textSize = textMesh != null ? textMesh.fontSize : 10;
			float length = 0f;

            CharacterInfo info;
			Font font = textMesh != null ? this.textMesh.font : null;
			// A TextMesh is measured at characterSize / 10 per glyph width unit; otherwise the
			// factor is 1.
			float scale = (textMesh != null ? this.textMesh.characterSize : 10f) / m_calcVariable;

            StringBuilder builder = new StringBuilder();

            // Html 파서를 거쳐서 처리한다
			MarkupText sBuilder = new MarkupText(textMesh != null ? textMesh.text : tk2dTextMesh.text);

            // Zero-length tokens are dropped, so only tokens with characters add width.
            var tokens = sBuilder.GetTokens().Where(x => x.length > 0).ToList();
            if (font == null) {
                // The tk2d path measures the raw text with tk2d's own mesh sizing instead of the
                // markup tokens.
                length = tk2dTextMesh.GetMeshDimensionsForString(tk2dTextMesh.text).x;
            }
            else foreach(var token in tokens) {
                // 폰트 의 사이즈 정보를 가져온다.
                if (font.GetCharacterInfo(token.GetChar(), out info) == false) {
                    // The first lookup uses the font's default size. On a miss, the tag-free
                    // string is requested at the mesh's size and looked up again at that size.
                    Logging.Debug("text.lineMove", string.Format("'{0}' is not contained in font texture.", token.GetChar()));
					textMesh.font.RequestCharactersInTexture(sBuilder.GetStringWithoutTag(), this.textMesh.fontSize, this.textMesh.fontStyle);
					textMesh.font.GetCharacterInfo(token.GetChar(), out info, textMesh.fontSize, textMesh.fontStyle);
                }

                length += info.width * scale;

                token.Emit(builder);
            }


            // 길이가 지정된 길이를 넘어가면
            if (length > maxTextWidth * 2) {
                // With maxTextWidth 20 the limit is 40. A length of 46 gives a remainder of 6, so
                // left-anchored text sits 6 units left of its default position.
                float remainder = length - maxTextWidth * 2;
                // Anchor위치에 따라서 텍스트를 왼쪽이나 오른쪽으로 이동해준다.
                if (isLeftAnchor) {
                    transform.localPosition = m_defaultPosition + Vector3.left * remainder;                    
                }
                else if (isRightAnchor) {
                    transform.localPosition = m_defaultPosition + Vector3.right * remainder;                    
                }
            }
            // 기본적으로는 위치를 보정해준다
            else {
                transform.localPosition = m_defaultPosition;
            }
        }

        /// <summary>
        /// Remeasures every frame with no change check.
        /// </summary>
        void Update() {
			if (this.textMesh == null && this.tk2dTextMesh == null) {
				return;
			}

            Process();
        }
    }
}
