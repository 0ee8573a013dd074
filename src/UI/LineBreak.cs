/*
 * Word-wraps a TextMesh to a width of twice maxTextWidth. It walks markup tokens, adds up glyph
 * widths and inserts '\n' before any glyph that would overflow. Each pass records the widest line,
 * the line count and the total height. Update rewraps whenever the mesh text differs from the last
 * output, and Process writes the output back so the check then settles. The editor gizmo draws the
 * wrap box offset by the mesh's anchor.
 */
using UnityEngine;
using System.Text;



namespace President.UI
{
    public class LineBreak : MonoBehaviour
    {

        TextMesh m_textMesh;

        /// <summary>
        /// Used only in the height calculation, when the mesh's fontSize is 0.
        /// </summary>
        int m_defaultFontSize = 64;

        /// <summary>
        /// Half the wrap width: lines break beyond maxTextWidth * 2, which is also the gizmo box
        /// width.
        /// </summary>
        public float maxTextWidth;

        /// <summary>
        /// The last wrapped output. Update compares the mesh text against it so the component does
        /// not rewrap its own result.
        /// </summary>
        string m_processedText;

        public float textWidth { get; private set; }

        public float textHeight { get; private set; }

        public int textLines { get; private set; }

        void OnDrawGizmosSelected()
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.blue;

            var textMesh = GetComponent<TextMesh>();

            if (textMesh == null) return;

            Vector2 calcScaleVector = Vector2.zero;

            // The anchor name's suffix gives the horizontal offset sign. Anchors with no matching
            // word leave the offset at 0.
            if (textMesh.anchor.ToString().EndsWith("Left")) {
                calcScaleVector.x = 1;
            }
            else if (textMesh.anchor.ToString().EndsWith("Center")) {
                calcScaleVector.x = 0;
            }
            else if (textMesh.anchor.ToString().EndsWith("Right")) {
                calcScaleVector.x = -1;
            }


            if (textMesh.anchor.ToString().StartsWith("Upper")) {
                calcScaleVector.y = -1;
            }
            else if (textMesh.anchor.ToString().StartsWith("Middle")) {
                calcScaleVector.y = 0;
            }
            else if (textMesh.anchor.ToString().StartsWith("Bottom")) {
                calcScaleVector.y = 1;
            }

            // Runs the wrap in the editor as well, so selecting the object rewrites its text and
            // textHeight.
            Process(textMesh.text);

            Gizmos.DrawWireCube(Vector3.right * maxTextWidth * calcScaleVector.x + Vector3.up * textHeight *calcScaleVector.y /2f, new Vector3(maxTextWidth * 2, textHeight, 0));
        }

        protected TextMesh textMesh {
            get {
                if (!m_textMesh) {
                    m_textMesh = GetComponent<TextMesh>();
                }

                return m_textMesh;
            }
        }

        public string GetProcessedText(string present, int maxLine = int.MaxValue) {
            // 텍스트 길이만큼 배열을 확보한다.
            StringBuilder builder = new StringBuilder(present.Length);
            float lineWidth = 0;

            // Falls back to m_defaultFontSize when this is 0; glyph lookups below still pass the
            // raw fontSize.
            int textSize = textMesh.fontSize;

            if(textSize == 0) {
                textSize = m_defaultFontSize;
            }

            int processedLine = 0;

            // 문자열을 파싱한다.
            var sBuilder = new MarkupText(present);
            var tokens = sBuilder.GetTokens();
            foreach (var token in tokens) {
                if (token.isLineBreak == false) {
                    if (token.length > 0) {
                        CharacterInfo info;
                        // 폰트에 지정된 텍스쳐에 문자가 포함되어 있지 않으면, 
                        if(!textMesh.font.GetCharacterInfo(token.GetChar(), out info, textMesh.fontSize, textMesh.fontStyle)) {
                            // 로그를 남기고 요청한다.
                            Logging.Debug("text.linebreak", string.Format("'{0}' is not contained in font texture.", token.GetChar()));
                            // A missing glyph makes the font request the whole tag-free string at
                            // this size, then retries the lookup.
                            textMesh.font.RequestCharactersInTexture(sBuilder.GetStringWithoutTag(), textMesh.fontSize, textMesh.fontStyle);
                            textMesh.font.GetCharacterInfo(token.GetChar(), out info, textMesh.fontSize, textMesh.fontStyle);
                        }

                        // Width per glyph is info.width × characterSize / 10. With maxTextWidth 5,
                        // characterSize 1 and glyph width 30, each glyph adds 3 against a limit of
                        // 10. Three glyphs reach 9, so a break goes before the fourth.
                        var scale = info.width * (textMesh.characterSize / 10);

                        // 라인 길이가 일정 이상 커지면 줄바꿈.
                        if (lineWidth + scale > maxTextWidth * 2) {
                            builder.Append('\n');

                            if (textWidth < lineWidth) {
                                textWidth = lineWidth;
                            }

                            lineWidth = 0;
                            // The '\n' is already appended before this check, so on overflow the
                            // output ends with a break and drops the rest of the text.
                            if (++processedLine > maxLine) {
                                break;
                            }
                        }

                        lineWidth += scale;
                    }
                }
                else {
                    // 원래 있던 줄바꿈도 처리한다.
                    if (textWidth < lineWidth) {
                        // Explicit line breaks end a line the same way as automatic ones, and
                        // count toward maxLine.
                        textWidth = lineWidth;
                    }

                    lineWidth = 0;

                    if (++processedLine > maxLine) {
                        break;
                    }
                }

                token.Emit(builder);
            }

            m_processedText = builder.ToString();

            // With no breaks, the single line's width becomes textWidth. Otherwise the final line
            // competes with the widest earlier line.
            if(processedLine == 0 || textWidth < lineWidth) {
                textWidth = lineWidth;
            }

            textLines = processedLine + 1;

            // size is the height of one line. Each break adds size × lineSpacing × 2. With
            // characterSize 1, fontSize 0 (so 64), lineSpacing 1 and 2 breaks: 6.4 + 25.6 = 32.
            float size = (textMesh.characterSize * textSize / 10);
            textHeight = size + (size * textMesh.lineSpacing * 2 * processedLine);
            return m_processedText;
        }

        public void Process(string present) {
            if (!textMesh) {
                return;
            }

            var processedString = GetProcessedText(present);

            textMesh.text = processedString;
        }

        protected void Update() {
            if (!textMesh) {
                return;
            }

            var text = textMesh.text;

            if (m_processedText != text) {
                Process(text);
            }
        }
    }
}
