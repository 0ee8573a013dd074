/*
 * Places up to four direction arrows around a land area so the player can choose which way to
 * extend it. Setup computes a world-space anchor beside each edge of the area and clones the arrow
 * template for every non-null action. Each clone is then either animated in, or greyed out with a
 * clone of the locked-reason text. LateUpdate reprojects the anchors from the grid camera into the
 * GUI camera every frame so the arrows follow the grid. OnDecideDirection maps a pressed button
 * back to its slot and runs that slot's action.
 */
using President.Grid;
using President.Models;
using UnityEngine;
using System;
using Message;

namespace President.Views
{
    /// <summary>
    /// 土地を拡大した時に拡大方向選択メニューを表示する Panel
    /// </summary>
    [DontLockGridInput]
    [IgnoreWhenNotReady]
    [DontUseBlur]
    public class PanelExtendDirectionSelect : Panel
    {
        /// <summary>
        /// メッセージテキスト
        /// </summary>
        [SerializeField]
        protected TextMesh text;
        [SerializeField]
        protected GameObject buttonRoot;
        [SerializeField]
        protected Button directionButton;

        /// <summary>
        /// 拡張不可になっているものを表示するテキスト
        /// </summary>
        [SerializeField]
        protected GameObject lockedText;

        /// <summary>
        /// Four slots indexed 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right, in the same
        /// order as Setup's arrays. Empty slots stay null and are skipped everywhere.
        /// </summary>
        private readonly GameObject[] m_lockedTexts = new GameObject[4];
        private readonly Vector3[] m_basePositions = new Vector3[4];
        private readonly Button[] m_directionButtons = new Button[4];
        private readonly Action[] m_onDecides = new Action[4];

        protected void Awake()
        {
            // テキスト
            text.text = GameString.GetString(Common_msg.EXTEND_DIRECTION_SELECTING_MESSAGE);
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="range">土地の複数拡張の範囲</param>
        /// <param name="actions">
        /// 土地の拡張を行う Action
        /// 左上から時計回りに [左上, 右上, 左下, 右下]
        /// null の場合、ボタンは表示されない
        /// </param>
        /// <param name="lockedStrings">
        /// 拡張不可の理由のテキスト
        /// 左上から時計回りに [左上, 右上, 左下, 右下]
        /// null の場合、対応するボタンを表示する
        /// </param>
        public void Setup(RectArea range, Action[] actions, string[] lockedStrings)
        {
            // The corners lie one tile outside the range, so the arrows appear just beyond the
            // area. For x 2..4 and y 3..5, the corners are (1,2), (5,2), (5,6) and (1,6).
            var leftTop = GridFacade.GridToWorld(
                new Vector2(range.x - 1, range.y - 1)
                );
            var rightTop = GridFacade.GridToWorld(
                new Vector2(range.maxX + 1, range.y - 1)
                );
            var rightBottom = GridFacade.GridToWorld(
                new Vector2(range.maxX + 1, range.maxY + 1)
                );
            var leftBottom = GridFacade.GridToWorld(
                new Vector2(range.x - 1, range.maxY + 1)
                );

            // Each anchor is the midpoint of two neighbouring corners, which is the middle of one
            // edge of the enlarged rectangle.
            m_basePositions[0] = (rightTop + leftTop) * 0.5f;         // 左上
            m_basePositions[1] = (rightTop + rightBottom) * 0.5f;     // 右上
            m_basePositions[2] = (leftBottom + leftTop) * 0.5f;       // 左下
            m_basePositions[3] = (leftBottom + rightBottom) * 0.5f;   // 右下

            // CopyTo needs actions to have at most four entries. lockedStrings must have an entry
            // at every index whose action is non-null.
            actions.CopyTo(m_onDecides, 0);

            for (int i = 0; i <= 3; i++)
            {
                // A null action gives no button for that direction, and its locked string is never
                // read.
                if (m_onDecides[i] == null)
                    continue;

                var btn = ((GameObject)Instantiate(directionButton.gameObject)).GetComponent<Button>();
                btn.transform.parent = buttonRoot.transform;
                // Starts at zero scale so the appear tween can grow it. Locked arrows are set
                // straight to full size below.
                btn.transform.localScale = Vector3.zero;

                // Right-side arrows (1 and 3) are mirrored, and bottom arrows (2 and 3) switch
                // sprite, so one template serves all four directions.
                if (i == 1 || i == 3)
                {
                    btn.GetComponent<tk2dSprite>().FlipX = true;
                }
                if (i == 2 || i == 3)
                {
                    btn.GetComponent<tk2dSprite>().SetSprite("CB_UI_Icon_ExpansionArrow01_A_001");
                }

                m_directionButtons[i] = btn;

                // 拡張可能な方向の場合
                if (lockedStrings[i] == null)
                {
                    // When the appear tween finishes, it calls OnCompleteArrowAppear on this panel
                    // with the button, which starts the pulse.
                    iTween.ScaleTo(btn.gameObject, iTween.Hash(
                        "scale", Vector3.one,
                        "time", 1.0f,
                        "easetype", iTween.EaseType.easeOutBack,
                        "oncomplete", "OnCompleteArrowAppear",
                        "oncompletetarget", gameObject,
                        "oncompleteparams", btn));
                }
                else
                {
                    // Locked directions show a grey arrow at full size with a reason label. They
                    // get no tween and no pulse.
                    btn.transform.localScale = Vector3.one;
                    btn.GetComponent<tk2dSprite>().color = Color.gray;

                    var text = (GameObject)Instantiate(lockedText.gameObject);
                    text.transform.parent = this.buttonRoot.transform;
                    text.transform.localScale = Vector3.one;
                    text.GetComponentInChildren<TextMesh>().SetText(lockedStrings[i]);

                    m_lockedTexts[i] = text;
                }
            }

            // Only the clones are shown; the templates remain in the hierarchy but inactive.
            directionButton.gameObject.SetActive(false);
            lockedText.gameObject.SetActive(false);
        }

        protected void OnCompleteArrowAppear(Button btn)
        {
            // Pulses between full size and 1.2 times, in 0.5 s ping-pong loops that never end on
            // their own.
            iTween.ScaleTo(btn.gameObject, iTween.Hash(
                "scale", Vector3.one * 1.2f,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutQuad,
                "looptype", iTween.LoopType.pingPong));
        }

        protected void LateUpdate()
        {
            // The grid camera and the GUI camera are different cameras. Each anchor goes to screen
            // space through one and back to world space through the other.
            var cam = SingletonBehaviour<GridCamera>.Instance;
            var orthogonalCam = GameUI.Instance.GUICamera;

            for (int i = 0; i <= 3; i++)
            {
                var screenPos = cam.WorldToScreen(m_basePositions[i]);
                var pos1 = orthogonalCam.ScreenToWorldPoint(screenPos);
                // Arrows are placed at z 0 and locked labels at z -10, so a label and an arrow at
                // the same spot sit at different depths.
                pos1.z = 0.0f;

                if (m_directionButtons[i] != null)
                    m_directionButtons[i].transform.position = pos1;
                pos1.z = -10.0f;
                if (m_lockedTexts[i] != null)
                    m_lockedTexts[i].transform.position = pos1;
            }
        }

        protected void OnDecideDirection(Button btn)
        {
            // Finds the pressed button's slot by reference. A button not in the array leaves index
            // at -1 and does nothing.
            var index = -1;
            var i = 0;
            foreach (var button in m_directionButtons)
            {
                if (button == btn)
                {
                    index = i;
                    break;
                }

                i++;
            }

            if (index == -1)
                return;

            // Skips slots whose action is null, so no empty delegate is ever called.
            if (m_onDecides[index] != null)
                m_onDecides[index]();
        }

        public void VisibleMenu()
        {
            // Shows the background and all arrows together without changing the panel's own active
            // state.
            Foreground.gameObject.SetActive(true);
            buttonRoot.SetActive(true);
        }

        public void InvisibleMenu()
        {
            // Hides the background and all arrows together, again leaving the panel object itself
            // active.
            Foreground.gameObject.SetActive(false);
            buttonRoot.SetActive(false);
        }

        public void PlayHideArrow()
        {
            // Shrinks every existing arrow and label to zero over 0.5 s. The objects are not
            // destroyed, and LateUpdate keeps positioning them.
            for (var i = 0; i <= 3; i++)
            {
                if (m_directionButtons[i] != null)
                {
                    iTween.ScaleTo(m_directionButtons[i].gameObject, iTween.Hash(
                        "scale", Vector3.zero,
                        "time", 0.5f,
                        "easetype", iTween.EaseType.easeInBack));
                }

                if (m_lockedTexts[i] != null)
                {
                    iTween.ScaleTo(m_lockedTexts[i].gameObject, iTween.Hash(
                        "scale", Vector3.zero,
                        "time", 0.5f,
                        "easetype", iTween.EaseType.easeInBack));
                }
            }
        }

        protected void OnClose()
        {
            Hide();
        }
    }
}
