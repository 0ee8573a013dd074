/*
 * Rank-up panel that, on Awake, makes its blink sprite pulse without end.
 */
using UnityEngine;
using President;
using President.Views;

/// <summary>
/// RankUpPanelを表示するコンポーネント。
/// </summary>
[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelRankUp : Panel {
    [SerializeField]
    private tk2dSprite blink;

    protected void Awake() {
        // Ping-pong looping alternates the color between its current value and fully transparent
        // white, one second each way with easeInOutQuad.
        iTween.ColorTo(blink.gameObject,
            iTween.Hash("color", new Color(255 / 255f, 255 / 255f, 255 / 255f, 0 / 255f),
                "time", 1.0f,
                "easetype", iTween.EaseType.easeInOutQuad,
                "looptype", iTween.LoopType.pingPong));
    }
}
