/*
 * Lets the player edit their profile comment. Start attaches a Keyboard capped at 28 characters
 * and shows the session user's comment. OnInputComment opens the keyboard prefilled with the
 * pending text, and each result has control characters stripped before it is shown, falling back
 * to the current comment if nothing remains. OnOk closes at once when the text equals the stored
 * comment. Otherwise it locks the panel and sends SetComment; on success it writes the comment to
 * the session user and emits INITIALIZE, and on error it shows an alert. Both outcomes destroy the
 * keyboard, raise OnHide, hide and unlock.
 */
using System;

using UnityEngine;

using President.Models;

namespace President.Views {
	/// <summary>
	/// ユーザーコメント設定するパネル
	/// </summary>
	[HideOthers]
	[UnselectGrid]
    public class PanelSetUserComment : BasicPanel
    {
        /// <summary>
        /// ユーザーコメントの文字列最大長
        /// </summary>
        private const int COMMENT_LENGTH_MAX = 28;
        /// <summary> The m input text. </summary>
        [SerializeField]
		private TextMesh m_inputText;

        /// <summary>
        /// 現在設定されているユーザーコメント
        /// </summary>
        private string m_comment;

		/// <summary>
		/// キーボードのインスタンス
		/// </summary>
		private Keyboard m_keyboard;

        /// <summary>
        /// Raised just before OnOk hides the panel, whether the comment was saved, failed, or was
        /// unchanged.
        /// </summary>
        public event Action OnHide;

		/// <summary>
		/// Declared with new, so base.Start runs explicitly at the end, after the keyboard exists
		/// and the text is filled in.
		/// </summary>
		protected new void Start()
		{
			m_keyboard = m_inputText.gameObject.AddComponent<Keyboard>();
			m_keyboard.info = new Keyboard.OpenInfo();
			m_keyboard.info.text_length_max = COMMENT_LENGTH_MAX;

			SetUserCommentText(Session.current.user.comment);

			base.Start();
		}

        /// <summary>
        /// OKボタンが押されたら呼ばれる
        /// </summary>
        protected void OnOk()
        {
            // 設定されたユーザーコメントと同じだったら、特に通信とかせずに閉じる
            if(!string.IsNullOrEmpty(m_comment) && m_comment == SingletonBehaviour<Grid.GridFacade>.Instance.currentUser.comment) {
                if (OnHide != null)
                    OnHide();

                Hide();
                return;
            }

            // The panel lock and connecting indicator stay on until the request callback runs.
            this.Lock();
            ConnectingView.Instance.Acquire();
            var request = new Models.Apis.SetComment(m_comment);
            request.Request((error, response) => {
                // The connecting indicator is released first on both the success path and the
                // error path.
                ConnectingView.Instance.Release();
                if (!error.hasError) {
                    Session.current.user.comment = m_comment;
                    // Emitting INITIALIZE notifies UserModel listeners so views showing the
                    // comment can pick up the new value.
                    Session.current.user.Emit(Models.UserModel.EventType.INITIALIZE);
					UnityEngine.Object.Destroy(m_keyboard);
                    if (this.OnHide != null)
                        this.OnHide();
                    this.Hide();
                    this.Unlock();
                } else {
                    // On failure the panel only closes after the alert is dismissed.
                    GameUI.Instance.ShowAlertDialog(error.message, () => {
						UnityEngine.Object.Destroy(m_keyboard);
						if (this.OnHide != null)
                            this.OnHide();
                        this.Hide();
                        this.Unlock();
                    });
                }
            });
        }
        /// <summary>
        /// 入力ボタンが押されたら呼ばれる(OnClickEventで登録)
        /// </summary>
        public void OnInputComment()
        {
            // 入力途中で消していたらプレイヤーの設定しているコメントを初期値として入力する
            string text = m_comment;
            // An empty pending comment is replaced by the current user's comment as the starting
            // text.
            if(string.IsNullOrEmpty(text)) {
                text = SingletonBehaviour<Grid.GridFacade>.Instance.currentUser.comment;
            }
            m_comment = text;
            m_keyboard.SetText(m_comment);

            m_keyboard.Open (OnKeyboardResult);
        }

        /// <summary>
        /// 入力したテキストを反映する。
        /// </summary>
        private void SetUserCommentText(string text)
        {
            // 控えめなサニタイズ
            text = TrimCommentString(text);

            // Input such as a lone newline strips to empty, which restores the stored comment
            // instead of leaving a blank.
            if (string.IsNullOrEmpty(text)) {
                m_comment = SingletonBehaviour<Grid.GridFacade>.Instance.currentUser.comment;
            } else {
                m_comment = text;
            }
			m_inputText.SetText (m_comment);
        }


        /// <summary>
        /// コメント文字列をトリムする
        /// </summary>
        /// <param name="comment"></param>
        private static string TrimCommentString(string comment)
        {
            if (string.IsNullOrEmpty(comment)) {
                return string.Empty;
            }
            // Removing characters can only shrink the string, so an array of the input length
            // suffices; index counts the kept characters, for example "ab\ncd" becomes "abcd" with
            // index 4.
            var trimmedArray = new char[comment.Length];
            var index = 0;
            foreach (var c in comment) {
                // Newlines, tabs and other control characters are dropped, while spaces are kept.
                if (char.IsControl(c)) continue;

                trimmedArray[index++] = c;
            }
            return new string(trimmedArray, 0, index);
        }

        protected override void Update()
		{
			base.Update();
		}

		/// <summary>
		/// キーボードの入力結果を受け取ったとき
		/// </summary>
		private void OnKeyboardResult(Keyboard.RESULT result, string text)
		{
			SetUserCommentText(text);
		}
	}
}
