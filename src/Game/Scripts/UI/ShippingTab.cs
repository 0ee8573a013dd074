/*
 * A binder that, on each Refresh, re-subscribes to the shipping view model's open and close events
 * and plays the paper opening once for each active model not yet recorded. Open locks the binding
 * context, fades the paper in while moving it, plays every child Animation one after another, then
 * unlocks and shows the mob jumping. Close hides the buttons, fades the paper out toward its
 * closed position and then removes the model from the recorded list. The shippingItems list in
 * Main.Instance.playerPrefsModel is the shared state that stops the same model from opening twice
 * while it is still shown.
 */
using Game.Scripts.UI;
using President;
using President.App;
using President.Binders;
using President.Tweening;
using System.Collections;
using System.Linq;
using UnityEngine;
using ViewModel = President.ViewModels.ViewModel;
using ShippingMode = President.ViewModels.ShippingViewModel;

namespace Game.Scripts.UI
{
    /// <summary>
    /// シッピングの発送立ち（ビデオタブ以外の、ローディングみたいなの）の演出クラス
    /// 発送した段階で出てくる用紙を開くアニメとか発送を待つ中うごいてる妖怪の挙動とか
    /// </summary>
    public class ShippingTab : Binder
    {
        /// <summary>
        /// 用紙
        /// </summary>
        [SerializeField]
        protected Transform m_paper;

        /// <summary>
        /// 用紙の基本となるポジション
        /// </summary>
        [SerializeField]
        protected Transform m_paperPos;

        /// <summary>
        /// 用紙を開いた時のポジション
        /// </summary>
        [SerializeField]
        protected Transform m_paperOpenPos;

        /// <summary>
        /// 用紙を閉じた時のポジション
        /// </summary>
        [SerializeField]
        protected Transform m_paperClosePos;

        /// <summary>
        /// 用紙のカラー制御
        /// </summary>
        [SerializeField]
        protected ColorUpdate m_paperColor;

        /// <summary>
        /// 用紙を開くときに出てくるボタン類
        /// </summary>
        [SerializeField]
        protected GameObject m_buttons;

        /// <summary>
        /// 妖怪本体
        /// </summary>
        [SerializeField]
        protected GameObject m_mob;

        /// <summary>
        /// バインディングコンテキストのキャッシュ
        /// </summary>
        private BindingContext m_cont;
        
        /// <summary>
        /// シッピングモデルのキャッシュ
        /// </summary>
        private ShippingMode m_model;

        /// <summary>
        /// ターゲットはなし
        /// </summary>
        /// <returns></returns>
        public override System.Collections.Generic.IEnumerable<string> GetTargets()
        {
            yield break;
        }

        /// <summary>
        /// 値の更新
        /// </summary>
        public override void Refresh()
        {
            // Open and OpenProc use m_cont, so Refresh must have run before either event can fire.
            m_cont = GetComponent<BindingContext>();
            
            ViewModel model = m_cont.viewModel;
            if (model == null)
                return;

            // Unsubscribing from the previous model first stops handlers from piling up when
            // Refresh runs more than once; without it one OnOpen would start several OpenProc
            // coroutines.
            if (m_model != null)
            {
                m_model.OnOpen -= Open;
                m_model.OnClose -= Close;
            }

            // This cast throws if the context holds a view model of any other type.
            m_model = (ShippingMode)m_cont.viewModel;
            m_model.OnOpen += Open;
            m_model.OnClose += Close;
            
            var currentModel = m_model.model;
            
            // 可動化　
            if (m_model.isActive && !Main.Instance.playerPrefsModel.shippingItems.Contains(currentModel))
            {
                // The model is recorded before Open, so a later Refresh with the same active model
                // does nothing; CloseProc removes it again, which lets it open once more.
                Main.Instance.playerPrefsModel.shippingItems.Add(currentModel);
                Open();
            }
        }

        /// <summary>
        /// オープン
        /// </summary>
        public void Open()
        {
            // The context stays locked until the end of OpenProc, which takes about 0.3 s, plus
            // 0.03 s per child animation, plus 0.1 s.
            m_cont.Lock();
            m_buttons.SetActive(true);
            // Alpha is set to zero before the coroutine starts, so the paper is not drawn at full
            // opacity for a frame before the tween begins.
            m_paperColor.SetColor(new Color(1, 1, 1, 0));

            StartCoroutine(OpenProc());
        }
        
        /// <summary>
        /// オープンのコルーチン
        /// </summary>
        /// <returns></returns>
        private IEnumerator OpenProc()
        {
            m_mob.SetActive(false);

            // ペーパーを0.3で展開
            this.Tween01(0.3f, value =>
            {
                m_paperColor.SetColor(new Color(1, 1, 1, value));
                // At value 0 the paper sits at m_paperOpenPos and is transparent; at value 1 it is
                // at m_paperPos and fully opaque.
                m_paper.position = Vector3.Lerp(m_paperOpenPos.position, m_paperPos.position, value);
            });

            // The wait matches the 0.3 s tween, so the child animations start only once the paper
            // has settled.
            yield return new WaitForSeconds(0.3f);

            // アニメーションを逐次生成
            var anims = GetComponentsInChildren<Animation>()
                .ToList();
            anims.Shuffle();

            foreach (var anim in anims)
            {
                anim.Play();
                // Each start is staggered by 0.03 s, so ten child animations take 0.3 s to all
                // begin.
                yield return new WaitForSeconds(0.03f);
            }

            // 最後にちょっとタメた後に解除する
            yield return new WaitForSeconds(0.1f);
            // This Unlock pairs with the Lock in Open. The mob comes back only after the unlock.
            m_cont.Unlock();

            m_mob.SetActive(true);
            m_model.ChangeMobAnimation("jump", 1f);
        }

        /// <summary>
        /// クローズ
        /// </summary>
        public void Close()
        {
            m_buttons.SetActive(false);

            StartCoroutine(CloseProc());
        }

        /// <summary>
        /// クローズのコルーチン
        /// </summary>
        /// <returns></returns>
        private IEnumerator CloseProc()
        {
            this.Tween01(0.2f, value =>
            {
                // This reverses the opening: at value 0 the paper is opaque at m_paperPos, and at
                // value 1 it is transparent at m_paperClosePos.
                m_paperColor.SetColor(new Color(1, 1, 1, 1 - value));
                m_paper.position = Vector3.Lerp(m_paperPos.position, m_paperClosePos.position, value);
            });

            yield return new WaitForSeconds(0.2f);
            // The model is removed only after the 0.2 s fade, so a Refresh during the fade still
            // counts it as shown.
            Main.Instance.playerPrefsModel.shippingItems.Remove(m_model.model);
        }
    }
}
