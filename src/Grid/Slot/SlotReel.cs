/*
 * A single slot reel: five chip instances stacked m_chipHeight apart and moved by a small state
 * machine whose current state's Update runs every frame. SpinReel moves all chips down by a
 * fraction of a chip height. Any chip that drops to half a chip below zero wraps to the top and
 * gets a random view model from the list given to Setup. Play enters SpinReelState, which speeds
 * up along startCurve. Stop writes the result into the highest chip, records how high the
 * second-highest chip is, and enters NormalStoppingState. That state eases the reel along
 * stopCurve, then enters StopReelState and raises OnStop. Setup must run before spinning, because
 * wrapping chips draw from m_views.
 */
using President.Binders;
using President.ViewModels;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ViewModel = President.ViewModels.ViewModel;

namespace President.Grid.Slot
{
    /// <summary>
    /// 単リールを操作するクラス
    /// </summary>
    public class SlotReel : MonoBehaviour, IHasStateHolder
    {
        /// <summary>
        /// リールに表示される数
        /// </summary>
        private const int ChipNum = 5;

        /// <summary>
        /// 表示されている数
        /// </summary>
        private const int ShowChipNum = 3;

        /// <summary>
        /// チップ通知プレハブ
        /// </summary>
        [SerializeField]
        protected President.Binders.BindingContext m_chip;

        /// <summary>
        /// 開始するときのアニメカーブ
        /// </summary>
        [SerializeField]
        protected AnimationCurve m_startCurve;

        /// <summary>
        /// 停止の際のアニメカーブ
        /// </summary>
        [SerializeField]
        protected AnimationCurve m_stopCurve;

        /// <summary>
        /// チップの高さ
        /// </summary>
        [SerializeField]
        protected float m_chipHeight = 80f;

        /// <summary>
        /// 基本移動値
        /// </summary>
        [SerializeField]
        protected float m_baseSpeed = 1f;

        /// <summary>
        /// 停止するときのY移動ボーダー
        /// </summary>
        private float m_stopMoveValue;

        /// <summary>
        /// リールが回るかどうか
        /// </summary>
        public bool m_enbaleReel;
        
        /// <summary>
        /// リールが回るかどうか
        /// </summary>
        public bool enableReel { get { return m_enbaleReel; } }

        /// <summary>
        /// 基本移動値
        /// </summary>
        public float baseSpeed { get { return m_baseSpeed; } }

        /// <summary>
        /// 開始するときのアニメカーブ
        /// </summary>
        public AnimationCurve startCurve { get { return m_startCurve; } }

        /// <summary>
        /// 停止の際のアニメカーブ
        /// </summary>
        public AnimationCurve stopCurve { get { return m_stopCurve; } }


        /// <summary>
        /// 停止するときのY移動ボーダー
        /// </summary>
        public float stopMoveValue { get { return m_stopMoveValue; } }

        /// <summary>
        /// インスタンス化したチップを格納したリスト
        /// </summary>
        private List<BindingContext> m_chips;

        /// <summary>
        /// チップ
        /// </summary>
        public List<BindingContext> chips { get { return m_chips; } }

        /// <summary>
        /// 列物成分を格納するリスト
        /// </summary>
        private List<ViewModel> m_views;

        /// <summary>
        /// Y位置が低い順のチップ
        /// </summary>
        /// <returns></returns>
        public List<BindingContext> GetSortedChips()
        {
            // Ascending y, so index 0 is the lowest chip and index ChipNum - 1 the highest.
            return m_chips.OrderBy(c => c.transform.localPosition.y)
                          .ToList();
        }

        /// <summary>
        /// もろもろ初期化。
        /// </summary>
        public void Awake()
        {
            // チップをインスタンス化
            m_chips = new List<BindingContext>();


            // With m_chipHeight 80 the chips start at y 0, 80, 160, 240 and 320, and z -1 keeps
            // them in front of the reel.
            for(int i = 0; i < ChipNum; i++)
            {
                GameObject chip = (GameObject)GameObject.Instantiate(m_chip.gameObject);
                chip.transform.parent = this.transform;
                chip.transform.localPosition = new Vector3(0, i * m_chipHeight, -1f);

                m_chips.Add(chip.GetComponent<BindingContext>());
            }

            // The reel starts in the stopped state, so Update does nothing until Play is called.
            this.LState().Enter<StopReelState>();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="views"></param>
        public void Setup(
            List<ViewModel> views)
        {
            // Setup gives every chip a random view model; a chip that wraps later gets a new
            // random one.
            m_views = views;

            foreach (var chip in this.chips)
            {
                // ハズレ画像
                chip.SetViewModel(m_views.Choose());
            }
        }

        /// <summary>
        /// リール操作ステータス
        /// </summary>
        private StateHolder m_stateHolder = new StateHolder();

        /// <summary>
        /// IFSM
        /// </summary>
        /// <returns></returns>
        public IStateHolder GetStateHolder()
        {
            return m_stateHolder;
        }

        /// <summary>
        /// ステータスによって勝手に動くます
        /// </summary>
        protected void Update()
        {
            ((ReelState)this.GetCurrentLState()).Update();
        }

        /// <summary>
        /// 回す
        /// </summary>
        public void SpinReel(float moveY)
        {
            // moveY is in chip heights. With m_chipHeight 80, a moveY of 0.1 moves every chip down
            // 8 units.
            foreach (var chip in m_chips)
            {
                float newY = chip.transform.localPosition.y;
                newY -= moveY * m_chipHeight;

                // 下に行き過ぎた場合
                if (newY <= -m_chipHeight / 2)
                {
                    // Adding five chip heights puts the chip one spacing above the current
                    // highest. For example, with height 80 a chip reaching -40 jumps to 360.
                    newY += m_chipHeight * ChipNum;

                    // A wrapped chip gets a new random view model as it re-enters at the top.
                    chip.GetComponent<BindingContext>().SetViewModel(m_views.Choose());
                }

                chip.transform.SetLocalY(newY);
            }
        }

        /// <summary>
        /// リーはを回す
        /// </summary>
        public void Play()
        {
            // The spin state's curve timer is not reset here.
            this.LState().Enter<SpinReelState>();
        }

        /// <summary>
        /// リールを停止する
        /// </summary>
        /// <param name="result"></param>
        public float Stop(ViewModel result)
        {
            // Stop needs all five chips from Awake, because it indexes the two highest.
            var sortedChips = GetSortedChips();

            // The highest chip is the one about to scroll into view, so it gets the result while
            // still off the visible rows.
            sortedChips[ChipNum - 1].SetViewModel(result);
            // stopMoveValue is the second-highest chip's height in chip units. The stopping state
            // scrolls the reel by that amount scaled by the curve's change.
            m_stopMoveValue = sortedChips[ChipNum - 2].transform.localPosition.y / m_chipHeight;

            var state = this.LState().Enter<NormalStoppingState>();

            // The returned duration is the time of the last key of stopCurve, so callers can wait
            // that long. A curve with no keys would make this index fail.
            return state.stopDuration;
        }

        /// <summary>
        /// 停止する瞬間に呼ばれる
        /// </summary>
        public System.Action OnStop;
    }


    /// <summary>
    /// リールステータスの基底
    /// </summary>
    public abstract class ReelState : LightWeightState<SlotReel>
    {
        /// <summary>
        /// an reel
        /// </summary>
        public SlotReel reel { get { return manager; } }

        /// <summary>
        /// １フレームごとに何かする
        /// </summary>
        public virtual void Update() { }
    }

    /// <summary>
    /// 停止ステータス
    /// </summary>
    public class StopReelState : ReelState
    {
    }

    /// <summary>
    /// 開始ステータス
    /// </summary>
    public class SpinReelState : ReelState
    {
        /// <summary>
        /// 開始カーブの現在値
        /// </summary>
        private float m_startCurveValue;

        /// <summary>
        /// したのステータスによって異なりますがとりま終わるまで止まりません
        /// </summary>
        public override void Update()
        {
            //------------------------------------------
            // おさんぽスピード
            // ステータスが進んだりしますが停まりません
            //------------------------------------------
            float deltaTime = Mathf.Min(1f, Time.deltaTime);

            //--------------------------------------------
            // いきなりトップスピードドーン！とは成らない
            // ものを動かすのはとても大変なのです
            //--------------------------------------------
            m_startCurveValue += deltaTime;

            //--------------------------------------------
            // おさんぽメーターを調べてくるのです(●ﾟωﾟ●）
            //--------------------------------------------
            float curveValue = reel.startCurve.Evaluate(m_startCurveValue);
            // For example, a delta of 0.016 s, baseSpeed 1 and a curve value of 10 move the reel
            // 0.16 chip heights that frame. Clamping the delta to 1 s limits how far a long stall
            // can jump the curve or the reel.
            float moveValue = deltaTime * reel.baseSpeed * curveValue;

            //--------------------------------------------
            // ガラガラガラガラガラガッガッゴッゴボゴポ
            //--------------------------------------------
            reel.SpinReel(moveValue);
        }
    }

    /// <summary>
    /// 通常の停止ステータス
    /// </summary>
    public class NormalStoppingState : StoppingReelState
    {
        /// <summary>
        /// ここからここまで
        /// </summary>
        protected override AnimationCurve stopCurve { get { return reel.stopCurve; } }
    }

    /// <summary>
    /// 停止中の基底クラス
    /// </summary>
    public abstract class StoppingReelState : ReelState
    {
        /// <summary>
        /// 現在の停止アニメカーブの値
        /// </summary>
        private float m_stopCurveValue;

        /// <summary>
        /// 停止カーブ
        /// </summary>
        protected abstract AnimationCurve stopCurve { get; }

        /// <summary>
        /// 停止にかかる時間
        /// </summary>
        public float stopDuration { get { return stopCurve[stopCurve.length - 1].time; } }

        /// <summary>
        /// ステータスが切り替わったら
        /// </summary>
        public override void Enter()
        {
            // The timer restarts on each entry, so the first Update sees zero and uses 1 as the
            // previous curve value.
            m_stopCurveValue = 0.0f;
        }

        /// <summary>
        /// ガラが危ないから停める感じの動作
        /// </summary>
        public override void Update()
        {
            // Clamping to 1 s stops a long frame from skipping most of the curve in one step.
            float deltaTime = Mathf.Min(1f, Time.deltaTime);

            //---------------------------------------------
            // ステータスが遷移した先頭
            // オブジェクトをうごかすのじゃ〜→
            //---------------------------------------------
            float oldValue = (m_stopCurveValue.Equals(0f)) ?
                1f :
                stopCurve.Evaluate(m_stopCurveValue);

            // 毎フレームごと
            // オブジェクトの値を動かします
            m_stopCurveValue += deltaTime;

            //---------------------------------------------
            // 停止アニメーションに値を突っ込みます
            // おさんぽめーたをアレするのです
            //---------------------------------------------
            float newValue = stopCurve.Evaluate(m_stopCurveValue);
            // curveValue is only this frame's change of the curve. The sum of these changes over
            // the whole stop is the final key value minus the starting value of 1.
            float curveValue = newValue - oldValue;
            // If stopCurve ends at 0, the total change is -1, so the reel moves down by exactly
            // stopMoveValue chip heights. The second-highest chip ends at y 0 and the result chip
            // one chip height above it.
            float moveY = (-reel.stopMoveValue) * curveValue;

            //---------------------------------------------
            // 値が一緒。つまり終わり
            // リールを停止して次のステータスへ移動するのです
            //---------------------------------------------
            if (curveValue.Equals(0.0f))
            {
                // Any frame where the curve value does not change ends the stop, including every
                // frame after the last key, where the curve holds its final value. StopReelState
                // is entered before OnStop runs, so a handler that calls Play is not overridden by
                // this transition.
                this.Enter<StopReelState>();
                reel.OnStop.SafeInvoke();
            }
            else
            {
                reel.SpinReel(moveY);
            }
        }
    }
}
