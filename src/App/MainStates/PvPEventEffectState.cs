/*
 * Plays the effect sequence for a special-ability use during play, one event at a time. Set loads
 * an event's type, context and object name and chains its completion callback; AddQueue holds
 * further events. On entry it shows the vignette, locks the UI, switches the facade to
 * staff-effect mode and runs PlayEffect, which moves the camera to the first target, preloads the
 * staff's effect assets, then runs PlayEffects and, for coin events, PlayCoinEffects. When an
 * effect ends, its callback fires, the assets are released and the next queued event starts. With
 * the queue empty the state enters InGameState, and leaving releases assets, unlocks the UI and
 * fires every pending callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Common;
using President.Grid;
using President.Models;
using President.Models.Defs;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace President.App.MainStates
{
    /// <summary>
    /// 特殊能力の使用演出を管理するステート
    /// </summary>
    public partial class PvPEventEffectState : PlayingState
    {
        /// <summary>
    /// コンテキストデータ
    /// </summary>
        protected SkillInvokeContext m_context;

        /// <summary>
        /// 特殊能力使用タイプ
        /// </summary>
        protected PvPSkillEvent m_type;

        protected string m_childName;

        /// <summary>
        /// Events added while an effect plays; each is started in turn from StartEffect's
        /// finalizer, and any still here when the state is left are only notified through
        /// OnComplete.
        /// </summary>
        private Queue<PvpEventContext> m_eventQueue = new Queue<PvpEventContext>();

        /// <summary>
        /// 使用対象施設のキャッシュ
        /// </summary>
        private Building m_baseBuilding;

        /// <summary>
        /// 特殊能力演出終了時に行う処理
        /// </summary>
        public System.Action onComplete;

        /// <summary>
        /// 特殊能力の演出に使用するエフェクトアセットのリスト
        /// </summary>
        private readonly Dictionary<string, AssetHolder> m_useEffectAssets = new Dictionary<string, AssetHolder>();

        /// <summary>
        /// The callback is added with +=; StartEffect invokes and clears it before setting the next
        /// event, so each event's callback fires once, when its own effect ends.
        /// </summary>
        public void Set(PvpEventContext setData)
        {
            m_type = setData.type;
            m_context = setData.context;
            m_childName = setData.objectName;
            onComplete += setData.context.OnComplete;
        }

        public void AddQueue(PvpEventContext queue)
        {
            m_eventQueue.Enqueue(queue);
        }

        protected override void EnterImpl()
        {
            // ビネットを設定
            SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SkillEffectPlane.Play();

            // The invoking building is cached here and looked up again whenever a queued event is
            // started.
            m_baseBuilding = GridFacade.Instance.Retrieve(m_context.invokeBuilding);

            // UIとゲーム進行をロックする
            gameUI.Lock();
            facade.StartStaffEffect();

            StartEffect();
        }

        /// <summary>
        /// Cleanup order: vignette removal, asset release, UI unlock and normal facade mode, then
        /// the current callback, then OnComplete of every event still queued.
        /// </summary>
        protected override void LeaveImpl()
        {
            // ビネットに終了アニメを再生
            SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SkillEffectPlane.PlayRemove();
            // エフェクトをリリースする
            foreach (var tmp in m_useEffectAssets)
            {
                if (tmp.Value != null)
                {
                    tmp.Value.RequestRelease();
                }
            }
            m_useEffectAssets.Clear();

            gameUI.Unlock();
            if (facade != null)
            {
                facade.StartNormal();
            }

            // コールバックを呼び出す
            if (onComplete != null)
            {
                onComplete.Invoke();
                onComplete = null;
            }

            // コールバック呼び出し後にコンテキストをクリア
            while (m_eventQueue.Count > 0)
            {
                PvpEventContext data = m_eventQueue.Dequeue();
                data.context.OnComplete.SafeInvoke();
            }
        }

        /// <summary>
        /// 特殊能力の演出を開始する
        /// </summary>
        public void StartEffect()
        {
            // The finalizer runs when PlayEffect ends and logs a non-null e as an error; it then
            // either starts the next queued event through a recursive StartEffect or enters
            // InGameState, so one chain drives the whole queue.
            this.StartCoroutineWithFinalizer(
                    PlayEffect(),
                    (e) =>
                    {
                        // コールバックを呼び出す
                        if (onComplete != null)
                        {
                            onComplete.Invoke();
                            onComplete = null;
                        }

                        if (e != null)
                        {
                            Base.logger.Error("{0}", e);
                        }

                        // The finished event's assets are released and the dictionary cleared
                        // before Set, since PreloadAssets adds the names again with
                        // Dictionary.Add, which throws on a name already present.
                        if (m_eventQueue.Any())
                        {
                            // エフェクトをリリースする
                            foreach (var tmp in m_useEffectAssets)
                            {
                                if (tmp.Value != null)
                                {
                                    tmp.Value.RequestRelease();
                                }
                            }
                            m_useEffectAssets.Clear();

                            PvpEventContext data = m_eventQueue.Dequeue();
                            Set(data);
                            m_baseBuilding = GridFacade.Instance.Retrieve(m_context.invokeBuilding);

                            StartEffect();
                        }
                        else
                        {
                            Enter<InGameState>();
                        }
                    });
        }

        private IEnumerator PlayEffect()
        {
            // 各要素の初期化待ち
            if (m_context.targetBuildings.Any())
            {
                // The camera moves to the first target building only; with no targets it stays
                // where it is.
                GridCamera.Instance.MoveToGrid(m_context.targetBuildings[0].pos);
            }

            yield return StartCoroutine(PreloadAssets());

            // 個別エフェクト使用に使用するエフェクトのみの読込に時間がかかる場合が存在するため
            // 特別にロード完了待ちを行う
            foreach (var asset in m_useEffectAssets.Where(asset => asset.Value == null))
            {
                // Any asset still null after preloading ends the coroutine here, skipping all
                // effects; the finalizer in StartEffect still runs and moves on.
                Debug.LogError("Load Filed! : " + asset.Key);
                yield break;
            }

            // Individual effects play only when the staff defines useEffects, and coin events then
            // also play the coin effect after them.
            if (m_context.staff.useEffects != null)
            {
                // 個別エフェクト使用
                yield return StartCoroutine(PlayEffects());
            }

            if (m_type == PvPSkillEvent.COIN)
            {
                // 自動コイン演出
                yield return StartCoroutine(PlayCoinEffects());
            }
        }

        /// <summary>
        /// Loads each effect named by the staff one after another from the Effects prefab bundle,
        /// waiting per asset until the callback stores its holder or reports a NullHolder. On
        /// failure the entry stays null, which PlayEffect checks. Names must be distinct, since
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        private IEnumerator PreloadAssets()
        {
            if (m_context.staff.useEffects == null) yield break;
            foreach (string effect in m_context.staff.useEffects)
            {
                bool isError = false;   // ロードエラーのチェック用フラグ
                m_useEffectAssets.Add(effect, null);
                string effectName = effect;
                System.Action<AssetHolder> onLoad = (a) =>
                {
                    if (a is NullHolder)
                    {
                        isError = true;
                        return;
                    }
                    m_useEffectAssets[effectName] = a;
                };
                SingletonBehaviour<AssetLoader>.Instance.LoadAsset(AssetLocation.PrefabBundle("Effects", effect), !ActiveSkillController.WAIT_LOAD_ASSET, onLoad);
                while (m_useEffectAssets[effect] == null && !isError) yield return null;
            }
        }

        /// <summary>
        /// Groups effect names by layer in ascending order, reading suffixes from the end of the
        /// part before the first '.': the last two characters choose waiting (_s) or not (_n), the
        /// two before them the target, and the two before those the layer. Example: abc01_t_s gives
        /// isWait true, TARGET_BUILDING and layer 1. Names that match none of these are skipped.
        /// </summary>
        private static IDictionary<int, List<EffectInfo>> ParseUseEffects(IEnumerable<string> effects)
        {
            SortedDictionary<int, List<EffectInfo>> map = new SortedDictionary<int, List<EffectInfo>>();
            foreach (string effectWithLayerAndHoldArg in effects)
            {
                string effectWithLayerAndHold = effectWithLayerAndHoldArg;
                // When the name contains '.', only the part before the first '.' is parsed, but
                // effectName keeps the full string.
                if (effectWithLayerAndHold.IndexOf('.') != -1) {
                    effectWithLayerAndHold = effectWithLayerAndHold.Split('.')[0];
                }
                EffectInfo effectInfo = new EffectInfo() { effectName = effectWithLayerAndHoldArg };

                var attr = effectWithLayerAndHold.Substring(effectWithLayerAndHold.Length - 2, 2);
                switch (attr)
                {
                    case "_s":
                        effectInfo.isWait = true;
                        break;
                    case "_n":
                        effectInfo.isWait = false;
                        break;
                    default:
                        continue;
                }

                // 演出ターゲットを取得する
                attr = effectWithLayerAndHold.Substring(effectWithLayerAndHold.Length - 4, 2);
                switch (attr)
                {
                    case "_s":
                        effectInfo.target = EffectInfo.Target.SCREEN;
                        break;
                    case "_u":
                        effectInfo.target = EffectInfo.Target.USE_BUILDING;
                        break;
                    case "_t":
                        effectInfo.target = EffectInfo.Target.TARGET_BUILDING;
                        break;
                    case "_m":
                        effectInfo.target = EffectInfo.Target.MOVE_USE_TO_TARGET;
                        break;
                    default:
                        continue;
                }

                // レイヤ(数値)を読み込み
                attr = effectWithLayerAndHold.Substring(effectWithLayerAndHold.Length - 6, 2);
                int layer;
                if (!int.TryParse(attr, out layer)) continue;

                // エフェクトを登録
                if (!map.ContainsKey(layer)) map.Add(layer, new List<EffectInfo>());
                map[layer].Add(effectInfo);
            }
            return map;
        }

        /// <summary>
        /// Parsed form of one effect name: the full name, where it plays and whether to wait for
        /// it.
        /// </summary>
        private class EffectInfo
        {
            public enum Target
            {
                SCREEN,
                USE_BUILDING,
                TARGET_BUILDING,
                MOVE_USE_TO_TARGET,
            }

            public string effectName = string.Empty;
            public Target target;
            public bool isWait;
        }
    }
}
