/*
 * Animates a row of child buttons in and out. Set picks the shown buttons by tag and lays them
 * out; Show and Hide only change the state, and Update starts the matching iTween once no
 * animation is running. Each frame the tween drives SetAnimation or SetBackAnimation, staggering
 * buttons by m_delay. It finishes in CompleteShow or CompleteHide, which snap every visible button
 * to its final height and alpha, settle the state and raise events. Colliders go off as soon as
 * hiding is asked for and back on when showing completes.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace President.UI
{
	public class AnimatedButtons : MonoBehaviour
	{

		/// <summary>
        /// アニメーション状態.
        /// </summary>
		public enum State
		{
            //! 表示開始
			START_SHOW = 0,
            //! 表示完了
			COMPLETE_SHOW,
            //! 非表示開始
			START_HIDE,
            //! 非表示完了
			COMPLETE_HIDE,
		}

		/// <summary>
		/// Horizontal spacing between neighbouring buttons in the row.
		/// </summary>
		[SerializeField]
		float m_size;

		/// <summary>
		/// Seconds each following button starts after the previous one.
		/// </summary>
		[SerializeField]
		float m_delay;

		/// <summary>
		/// Seconds one button takes to run its show curve; also the full duration of the hide
		/// tween.
		/// </summary>
		[SerializeField]
		float m_showTime;

		/// <summary>
		/// Maps normalized show progress to both the position fraction and the alpha.
		/// </summary>
		[SerializeField]
		AnimationCurve m_curve;

		[SerializeField]
		AnimationCurve m_curveback;
		
		/// <summary>
		/// Local y that buttons rise from when shown and rest at after hiding.
		/// </summary>
		[SerializeField]
		float m_yOffset;

		/// <summary>
		/// Local y that buttons move toward while hiding.
		/// </summary>
		[SerializeField]
		float m_yOffsetBack;


		/// <summary>
        /// 表示に含まれるボタンのリスト.
        /// </summary>
		private List<AnimatedButton> m_visibleButtons = new List<AnimatedButton>();

		/// <summary>
        /// 非表示に含まれるボタンのリスト.
        /// </summary>
		private List<AnimatedButton> m_invisibleButtons = new List<AnimatedButton>();

		/// <summary>
        /// 全てのボタンのリスト.
        /// </summary>
		private List<AnimatedButton> m_buttons;

		/// <summary>
        /// 表示状態.
        /// </summary>
		private State m_state = State.COMPLETE_HIDE;

		/// <summary>
        /// アニメーション後の処理.
        /// </summary>
		private Action AfterHideAction;

		/// <summary>
        /// アニメーション状態.
        /// </summary>
		public State state { get { return m_state; } }

		/// <summary>
        /// アニメーション中.
        /// </summary>
		private bool m_isAnimating;

		/// <summary>
        /// アニメーション中.
        /// </summary>
		protected bool isAnimating { get { return m_isAnimating; } }

        /// <summary>
        /// yオフセット.
        /// </summary>
        private float yOffset { get { return (state != State.COMPLETE_SHOW) ? m_yOffset : 0.0f; } }

        /// <summary>
        /// yオフセット.
        /// </summary>
        private float yOffsetBack { get { return (state != State.COMPLETE_SHOW) ? m_yOffsetBack : 0.0f; } }

		/// <summary>
        /// Y終了座標.
        /// </summary>
		protected float endY { get { return 0f; } }

		/// <summary>
        /// Y開始座標.
        /// </summary>
		protected float startY { get { return yOffset; } }

		/// <summary>
        /// Y開始座標.
        /// </summary>
		protected float startYback { get { return yOffsetBack; } }

        #region Event

		/// <summary>
        /// 表示開始時のイベント.
        /// </summary>
        public event System.Action OnStartShow;

        /// <summary>
        /// 表示完了時のイベント.
        /// </summary>
		public event System.Action OnCompleteShow;

		/// <summary>
        /// 非表示開始時のイベント.
        /// </summary>
		public event System.Action OnStartHide;

        /// <summary>
        /// 非表示完了時のイベント.
        /// </summary>
		public event System.Action OnCompleteHide;

		#endregion

		#region Unity Events
	
		protected void Awake()
		{
            // Buttons are kept in ascending order of their order value; this order fixes both the
            // left-to-right layout and the show stagger.
            m_buttons = GetComponentsInChildren<AnimatedButton>().Sorted((x, y) => x.order.CompareTo(y.order)).ToList();
			foreach(var b in m_buttons)
            {
				b.SetParent(this);
            }

			// Starts with every button invisible, matching the initial COMPLETE_HIDE state.
			Set();
			Reposition ();
		}

		protected void Update()
		{
			// Show and Hide only set a START state, and the tween begins here on a frame with no
			// running animation. A Hide during a show animation therefore waits for CompleteShow,
			// which keeps START_HIDE, and then plays the hide.
			if(m_state == State.START_SHOW && isAnimating == false) {
				ShowAnimation();
			} else if(m_state == State.START_HIDE && isAnimating == false) {
				HideAnimation();
			}
		}

		#endregion

        #region Public Functions

        /// <summary>
        /// 全てのボタンを非表示としてセットする。
        /// </summary>
		public void Set()
        {
			Set(new string[] { });
        }

        /// <summary>
        /// 表示されているとするボタンのリストをセットする。
        /// </summary>
        public void Set(string[] visibles)
        {
            Set(visibles, new string[] { });
        }

        /// <summary>
        /// 表示されているとするボタンのリストをセットする。
        /// </summary>
        public void Set(string[] visibles, string[] disables)
        {
            m_visibleButtons.Clear();
            m_invisibleButtons.Clear();

            foreach (var button in m_buttons)
            {
                // Buttons match by GameObject tag; visible ones keep the m_buttons order, and
                // disabled ones still take a place in the row.
                if (Array.IndexOf(visibles, button.tag) >= 0)
                {
                    m_visibleButtons.Add(button);

                    if (Array.IndexOf(disables, button.tag) >= 0)
                    {
                        button.SetAsDisabled();
                    } else
                    {
                        button.SetAsVisible();
                    }
                }
                else
                {
                    button.SetAsInvisible();
                }
            }

            Reposition();
        }

        /// <summary>
        /// Setで適応されたリストからボタンを横に並べる
        /// </summary>
        public void Reposition()
        {
            // Centers the row on x = 0: with m_size 100 and three buttons w is 300 and the x
            // values are -100, 0 and 100; y stays at -2000 until an animation writes it.
            float w = this.m_size * m_visibleButtons.Count;

            for (int i = 0; i < m_visibleButtons.Count; i++)
            {
                m_visibleButtons[i].transform.localPosition = new Vector3(-this.m_size * 0.5f - w * 0.5f + this.m_size * (1 + i), -2000.0f, 0.0f);
            }
        }

		/// <summary>
        /// 表示する.
        /// </summary>
        public void Show()
        {
            // A pending AfterHide callback is dropped when showing is asked for.
            AfterHideAction = null;

            if(m_state == State.START_SHOW || m_state == State.COMPLETE_SHOW) {
                return;
            }

            m_state = State.START_SHOW;
        }

		/// <summary>
        /// 当たり判定をセットする.
        /// </summary>
		public void SetColider(bool enable)
        {
            // Covers every button, not only visible ones; GetComponentsInChildren skips inactive
            // objects here, so colliders under inactive buttons are left as they are.
            foreach (var b in m_buttons)
            {
                var boxCollider = b.GetComponentsInChildren<BoxCollider>();
                for (int i = 0; i < boxCollider.Length; i++)
                {
                    boxCollider[i].enabled = enable;
                }
            }
        }
        /// <summary>
        /// 表示アニメーション.
        /// </summary>
        private void ShowAnimation()
        {
            m_isAnimating = true;

            OnStartShow.SafeInvoke();

            // With no visible buttons the show completes at once, which also clears m_isAnimating.
            if (m_visibleButtons.Count == 0)
            {
                CompleteShow();
                return;
            }

            // The tween value is elapsed seconds, from 0 to showTime plus one delay per extra
            // button: showTime 0.3, delay 0.1 and three buttons give 0.5 seconds. iTween calls
            // SetAnimation and CompleteShow by name, so the names must match.
            iTween.ValueTo (
                base.gameObject,
                iTween.Hash (
                    "from", 0,
                    "to", m_showTime + (m_delay * (m_visibleButtons.Count - 1)),
                    "onupdate", "SetAnimation",
                    "oncomplete", "CompleteShow",
                    "time", m_showTime + (m_delay * (m_visibleButtons.Count - 1))
                )
            );
        }


        /// <summary>
        /// 非表示にする.
        /// </summary>
        public void Hide()
        {
			// Colliders go off immediately, before the hide animation starts, so buttons cannot be
			// pressed while leaving.
			this.SetColider(false);

            AfterHideAction = null;

            if(m_state == State.START_HIDE || m_state == State.COMPLETE_HIDE) {
                return;
            }

            m_state = State.START_HIDE;
        }

        /// <summary>
        /// 非表示にした後に実行.
        /// </summary>
        public void AfterHide(Action callback)
        {
            // When already hidden the callback runs at once; otherwise hiding is forced, even over
            // a running show, and the callback replaces any earlier one.
            if(m_state == State.COMPLETE_HIDE) {
                callback();
                AfterHideAction = null;
                return;
            }

            m_state = State.START_HIDE;

            AfterHideAction = callback;
        }

        /// <summary>
        /// 非表示アニメーション.
        /// </summary>
        private void HideAnimation()
        {
            m_isAnimating = true;

            OnStartHide.SafeInvoke();

            if (m_visibleButtons.Count == 0)
            {
                CompleteHide();
                return;
            }

            // Unlike the show tween, the value runs from 0 to 1 over m_showTime, and
            // SetBackAnimation subtracts m_delay from it per button.
            iTween.ValueTo (
                base.gameObject,
                iTween.Hash (
                    "from", 0,
                    "to", 1,
                    "onupdate", "SetBackAnimation",
                    "oncomplete", "CompleteHide",
                    "time", m_showTime
                )
            );
        }

        /// <summary>
        /// 完了.
        /// </summary>
        protected void CompleteShow()
        {
            this.SetColider(true);

            // The state is promoted only if still START_SHOW, so a Hide requested mid-animation is
            // not overwritten.
            if(m_state == State.START_SHOW) {
                m_state = State.COMPLETE_SHOW;
            }

            foreach (var b in m_visibleButtons)
            {
                b.transform.SetLocalY(endY);
                SetAlpha(b, 1f);
            }

            m_isAnimating = false;

            OnCompleteShow.SafeInvoke();
        }

        /// <summary>
        /// 完了.
        /// </summary>
        protected void CompleteHide()
        {
            // The state changes before the buttons are snapped, so startY already reads m_yOffset
            // for the resting position; OnCompleteHide fires before that snap and before the
            // AfterHide callback.
            if(m_state == State.START_HIDE) {
                m_state = State.COMPLETE_HIDE;
            }
            m_isAnimating = false;

            OnCompleteHide.SafeInvoke();

            foreach (var b in m_visibleButtons)
            {
                b.transform.SetLocalY(startY);
                SetAlpha(b, 0f);
            }

            // The callback runs at most once and is cleared afterwards.
            if(AfterHideAction != null) {
                AfterHideAction();
            }
            AfterHideAction = null;
        }


        /// <summary>
        /// 値からアニメーション.
        /// </summary>
        protected void SetAnimation(float value)
        {
            int n = 0;
            foreach (var b in m_visibleButtons)
            {
                // Button n lags by m_delay*n seconds and its progress is clamped to the show time:
                // at value 0.25 with delay 0.1 and showTime 0.3, buttons 0, 1 and 2 evaluate the
                // curve at about 0.83, 0.5 and 0.17.
                float fix_value = Mathf.Clamp(value - m_delay * n, 0.0f, m_showTime);
                var eval_value = m_curve.Evaluate(fix_value / m_showTime);
                float y = startY + (endY - startY) * eval_value;
                b.transform.SetLocalY(y);
                SetAlpha(b, Mathf.Clamp01(eval_value));
                n++;
            }
        }

        /// <summary>
        /// 値からアニメーション.
        /// </summary>
        protected void SetBackAnimation(float value)
        {
            // Runs from the last button to the first, so the rightmost leads: at value 0.5 with
            // delay 0.1 and three buttons they evaluate m_curveback at 0.5, 0.4 and 0.3, and a
            // negative value is held at 0.
            for(int i = (m_visibleButtons.Count - 1); i >= 0; i--) {
                var b = m_visibleButtons[i];
                
                float fix_value = m_curveback.Evaluate(Mathf.Max(0, value));
                float y = endY + ((startYback - endY) * fix_value);
                b.transform.SetLocalY(y);
                value -= m_delay;
                SetAlpha(b, Mathf.Clamp01(1f - fix_value));
            }
        }

		/// <summary>
		/// Fades the Button and TextMesh colours on the button itself and deactivates its
		/// GameObject whenever alpha is zero or below, so a fully faded button is also inactive.
		/// </summary>
		private void SetAlpha (AnimatedButton b, float alpha)
		{
			var animatedButton = b.GetComponent<Button>();
			if (animatedButton)
			{
				var c = animatedButton.GetColor();
				animatedButton.SetColor(new Color(c.r, c.g, c.b, alpha));
			}
			var textMesh = b.GetComponent<TextMesh>();
			if (textMesh)
			{
				textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha);
			}
			b.gameObject.SetActive(alpha > 0f);
		}
        #endregion
	}

}
