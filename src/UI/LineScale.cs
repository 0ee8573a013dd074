using UnityEngine;
using System.Text;
using System.Linq;

namespace President.UI
{
	// 주어진 UI(TextMesh & tk2d)에 대한 글자 수에 따른
	// 크기를 조절한다. 길어질 경우에는 폰트 자체의 길이를 줄인다
	public class LineScale : MonoBehaviour
	{
		// 길이 보정용 변수
		float m_calcVariable = 10f;
        
		// 길이 보정 변수에 따라서 텍스트 메쉬의 스케일 값을 노멀라이즈 해준다
		// 기본 폰트 사이즈 10에 대해서 원래대로의 비례를 가지게 해줌

		// 지정된 수치를 벗어나면 크기를 줄인다.
		public float maxTextWidth;

		// 텍스트 매쉬 변경 체크용
		TextMesh textMesh;
		tk2dTextMesh tk2dTextMesh;
		/// <summary>
		/// Both paths return early when the text equals this, so the scale is recomputed only when
		/// the text changes.
		/// </summary>
		string m_lastProcessedText;

		/// <summary>
		/// When true, the vertical scale stays at 1 while the width shrinks.
		/// </summary>
		public bool Stretch = false;

        void OnDrawGizmosSelected() {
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

        void Awake () {
			// 수치를 처리한다.
			textMesh = GetComponent<TextMesh>();

			if (textMesh == null) {
				tk2dTextMesh = GetComponent<tk2dTextMesh>();
			}

			// Runs in Awake so the scale is already right before the first frame.
			Process();
		}

		void ProcessTextMesh() {
			float totalLength = 0f;

			// 문자열의 길이를 계산한다.
			float length = 0;

			var text = textMesh.text;

			// 바뀌지 않았으면 처리할 필요가 없다.
			if (m_lastProcessedText == text) {
				return;
			}

			m_lastProcessedText = text;

			var sBuilder = new MarkupText(text);

			var tokens = sBuilder.GetTokens();
			foreach(var token in tokens) {
				if (token.isLineBreak == false) {
					if (token.length > 0) {
						// 폰트 의 사이즈 정보를 가져온다.
						CharacterInfo info;
						if (textMesh.font.GetCharacterInfo(token.GetChar(), out info, textMesh.fontSize, textMesh.fontStyle) == false) {
							textMesh.font.RequestCharactersInTexture(token.GetChar().ToString(), textMesh.fontSize, textMesh.fontStyle);
						}
						if (textMesh.font.GetCharacterInfo(token.GetChar(), out info, textMesh.fontSize, textMesh.fontStyle) == false) {
							Logging.Debug("text.linebreak", string.Format("'{0}' is not contained in font texture.", token.GetChar()));
						}

						// The running width resets at each line break. totalLength keeps the
						// widest line.
						length += info.width * (textMesh.characterSize * 0.1f);

						if (length > totalLength) {
							totalLength = length;
						}
					}
				}
				else {
					length = 0;
				}
			}

			// 길이에 따라서 적당히 줄인다
			if (totalLength > maxTextWidth * 2) {
                // For example, totalLength 40 with maxTextWidth 10 gives 0.5 across and min(0.6,
                // 1) = 0.6 up, so height shrinks less than width and never grows.
                var scale = maxTextWidth * 2 / totalLength;
                transform.localScale = new Vector3(scale, this.Stretch ? 1f : Mathf.Min(scale * 1.2f, 1f), 1);
			}
			else {
				transform.localScale = new Vector3(1, 1, 1);
			}
		}

		void ProcessTk2dTextMesh() {
			// 변경된 텍스트가 있으므로 다시 처리한다
			var curTexts = tk2dTextMesh.text;

			if (m_lastProcessedText == curTexts) {
				return;
			}

			m_lastProcessedText = curTexts;

			// HTML 파서를 거친 후 처리한다.
			int textSize = 10;

			// On the tk2d path each character counts as one unit, since 10 / 10 = 1.
			float calcString = (textSize / 10.0f);
			System.Text.StringBuilder parse = new StringBuilder();

			// 문자열 파싱 돌리고
			var sBuilder = new MarkupText(curTexts);

			var tokens = sBuilder.GetTokens().Where(x => x.length > 0).ToList();
			foreach (var token in tokens) {
				token.Emit(parse);
			}

			// 라인 사이즈 구하고...
			int maxLength = parse.ToString().Split('\n').Select(x => x.Length).MaxOrDefault(x => x);
			// Uses the longest line in characters. For example, "abc\nabcdefg" gives 7, so
			// maxTextWidth 3 scales the text by 6/7.
			float totalLength = calcString * maxLength;

			// 길이에 따라서 적당히 줄인다
			if (totalLength > maxTextWidth * 2) {
                var scale = maxTextWidth * 2 / totalLength;
				transform.localScale = new Vector3(scale, this.Stretch ? 1f : Mathf.Min(scale * 1.2f, 1f), 1);
			}
			else {
				transform.localScale = new Vector3(1, 1, 1);
			}
		}

		public void Process() {
			if (textMesh != null) {
				ProcessTextMesh();
			}
			else if (tk2dTextMesh != null) {
				ProcessTk2dTextMesh();
			}
		}

		void Update() {
			if (this.textMesh == null && this.tk2dTextMesh == null) {
				return;
			}

			Process();
		}
	}
}
