/*
 * Overrides hiding of a mission panel with a fly-away effect, unless the hide is temporary or the
 * view model asks to skip it. The panel is locked and its back sequence starts. After 0.1 s, a
 * tween over m_hideDuration moves the foreground toward a named marker while shrinking and fading
 * it. At 1.0 it reports completion, bounces the marker's scale along m_containerAnimation and
 * releases the marker's forced visibility.
 */
using UnityEngine;
using President.Views;
using President.Tweening;
using President.ViewModels;
using President.Binders;
using President.App.MainStates;
using President.Models.Defs;
using President.App;
using President;

[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelMission : Panel
{
    [SerializeField]
    protected string m_containerMarker;

    [SerializeField]
    protected AnimationCurve m_containerAnimation;

    [SerializeField]
    protected float m_hideDuration = 10.0f;

    protected override void StartHide(bool temporary)
    {
        // as yields null when the bound view model is another type, and that is treated as not
        // requesting the skip.
        var viewModel = GetComponent<BindingContext>().viewModel as MissionListViewModel;

        // タブ切り替えなどの一時的な破棄か、ギフトからの遷移なら
        if (temporary || (viewModel != null && viewModel.isHideAnim))
        {
            // そのまま非表示開始メソッドを呼ぶ
            base.StartHide(temporary);
            return;
        }

        // 演出はタッチで中断不能
        this.Lock();

        // 演出用に非表示開始メソッドを呼ぶだけ
        OnStartBack(false);

        // The target the panel flies into; its position is re-read on every tween step, so a
        // moving marker is followed.
        var marker = TransformMarker.Retrieve(m_containerMarker);

        // 開始時の位置
        var startPos = transform.position;

        var gameUI = marker.GetComponent<GameUIElement>();
        if (gameUI != null)
        {
            // Forced unlocked for the length of the effect and reset once the tween reaches 1.0.
            GameUI.Instance.GetVisibilityController(gameUI.behaviour).forceUnlocked = true;
        }

        // 少しだけ遅らせて再生開始
        marker.InvokeAfterSeconds(0.1f, () =>
        {
            // x eases from 0 to 1 over m_hideDuration (10 s by default); at x = 0.5 the foreground
            // sits halfway to the marker at half scale and half alpha.
            marker.Tween01(m_hideDuration, (x) =>
            {
                // 自身の死亡対策
                if (!this)
                {
                    return;
                }

                // 現在のマーカー位置をスクリーン座標に変換
                var screen = GameUI.Instance.GUICamera.WorldToScreenPoint(marker.transform.position);

                // それをレンダーテクスチャのワールド座標に変換
                var target = GUICamera.ScreenToWorldPoint(screen);

                // アニメーション曲線は使いまわし
                var anim = m_containerAnimation;

                // レンダーテクスチャをマーカー位置に近づける。
                // (0.0f = startPos, 1.0f = target)
                Foreground.transform.position = Vector3.Lerp(startPos, target, x);

                // スケールを縮める
                Foreground.transform.localScale = Vector3.one * (1.0f - x);

                // アルファを減らして消してく
                SetGlobalColor(transform, new Color(1.0f, 1.0f, 1.0f, 1.0f - x));

                // 1.0fに達していなければ書く先へ
                if (!x.Equals(1.0f))
                {
                    return;
                }

                // 演出終わったよのお知らせ
                OnBackComplete(false);

                // 本当はハイド開始メソッドでやるべきではない。
                marker.Tween01(1.0f, (xx) =>
                {
                    // マーカーのスケールを戻す
                    marker.transform.localScale = Vector3.one * anim.Evaluate(xx);
                });

                if (gameUI != null)
                {
                    GameUI.Instance.GetVisibilityController(gameUI.behaviour).forceUnlocked = false;
                }
            }, President.Tweening.Methods.easeOutCubic);
        });
    }
}
