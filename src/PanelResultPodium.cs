/*
 * Runs the result podium panel: it places the finished match's character models and name plates on
 * podium slots, fills the rank icon, reward slots and rating box, then plays the reveal in stages.
 * Awake parks each element in its hidden start pose (off to the side, flattened or enlarged), and
 * the appear methods tween them back with iTween. Appear_Impl waits on the isNext flag, which is
 * set by the podium tween's oncomplete message. AppearReward and RemoveRewardAndAppearRate share
 * prizeCallback, which is fired when the last tween of each stage ends. Update keeps a fixed
 * animation playing on each of the first four model slots.
 */
#define ERROR_LOG_ENABLED

using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using President;
using President.Grid;
using President.Binders;
using President.ViewModels;
using President.Models;
using President.Models.Apis.MultiPlay;

namespace President {
    public class PanelResultPodium : Panel {
        
        [SerializeField] private GameObject podium;
        /// <summary>
        /// Slot parents indexed like the visitors and finishModel.ranks; SetModels reads
        /// modelParents[i] for every visitor, so it needs at least as many entries as visitors.
        /// </summary>
        [SerializeField] private Transform[] modelParents;

        [SerializeField] private GameObject m_window;
        [SerializeField] private GameObject m_centerBG;
        [SerializeField] private GameObject m_rewardRoot;
        [SerializeField] private tk2dCameraAnchor anchorBottom;

        /// <summary>
        /// Shared by AppearReward and RemoveRewardAndAppearRate; each call overwrites it, so only
        /// the most recent stage's callback is fired.
        /// </summary>
        Action prizeCallback;
        
        /// <summary>
        /// Filled by SetModels in slot order; Update reads slots 0 to 3, and RemoveVisitors nulls
        /// the entries so PlayVisitorAnime skips them.
        /// </summary>
        public Visitor[] m_models;


        // インゲームプレイヤー表示
        [SerializeField]
        public PvPPodiumPlayerInfo playerInfoObj;
        /// <summary>
        /// Clones of playerInfoObj, one per visitor, in the same order as m_models.
        /// </summary>
        private PvPPodiumPlayerInfo[] playerInfos;

        // タイトルロゴ
        [SerializeField] private GameObject titleLogo;
        /// <summary>
        /// Bounce state for AppearLogo_Impl; nothing resets titleBoundCount, so a second AppearLogo
        /// call skips the loop and only snaps the logo into place.
        /// </summary>
        private Vector3 titleBasePos = Vector3.zero;
        float titleVelocityY = 0;
        int titleBoundCount = 0;

        // スペシャラルパネル演出
        [SerializeField] private GameObject halo;
        [SerializeField] private tk2dSprite rankIcon;
        [SerializeField] private tk2dSprite rankLabel;
        [SerializeField] private tk2dSprite rankLabel2;
        [SerializeField] private tk2dSprite gettingSprite;
        [SerializeField] public PvPReward[] pvpRewards = new PvPReward[5];
        [SerializeField] private PvPResultRatingInfo rateRoot;


        [SerializeField] private GameObject confetti;

        public float visitorModelScale = 6f;
        
        /// <summary>
        /// Set by OnCompleteAppearPodium to release the wait in Appear_Impl, then cleared there so
        /// a later Appear waits again.
        /// </summary>
        bool isNext = false;
        /// <summary>
        /// Counts visitor move tweens that have finished; Appear_Impl resets it before starting
        /// them.
        /// </summary>
        int scaleCount = 0;

        public GameObject window
        {
            get { return m_window; }
        }
        
        /// <summary>
        /// Sets the start pose that the later tweens animate from: halo at zero scale, reward and
        /// rate boxes pushed to x = 2000, logo doubled in size and raised 130 units, and the center
        /// background flattened to zero height.
        /// </summary>
        void Awake()
        {
            anchorBottom.AnchorCamera = GameUI.Instance.GUICamera;
            halo.transform.localScale = Vector3.zero;
            m_rewardRoot.transform.localPosition = new Vector3(2000, m_rewardRoot.transform.localPosition.y, m_rewardRoot.transform.localPosition.z);
            rateRoot.transform.localPosition = new Vector3(2000, rateRoot.transform.localPosition.y, rateRoot.transform.localPosition.z);
            titleLogo.transform.localScale = Vector3.one * 2f;
            m_centerBG.transform.localScale = new Vector3(1, 0, 1);
            // Captured before the 130-unit raise below, so the bounce can restore the layout's x
            // and z.
            titleBasePos = titleLogo.transform.localPosition;
            titleLogo.transform.localPosition = titleLogo.transform.localPosition + Vector3.up * 130f;
        }

        /// <summary>
        /// Destroying each slot parent also removes any models or name plates still parented under
        /// it.
        /// </summary>
        public void DestroyModelRoot()
        {
            foreach (var model in modelParents)
            {
                UnityEngine.Object.Destroy(model.gameObject);
            }
        }

        /// <summary>
        /// Preconditions: finishModel.ranks has an entry for every visitor index and modelParents
        /// has a slot for each. With no modelParents, the visitors are destroyed and m_models is
        /// left unchanged.
        /// </summary>
        public void SetModels(FinishModel finishModel,Visitor[] visitors)
        {
            // 初期状態
            if (modelParents == null) {
                foreach (var model in visitors) {
                    UnityEngine.Object.Destroy(model.gameObject);
                }
                return;
            }

            // 古い親子削除
            foreach (var parent in modelParents)
            {
                // Destroy takes effect at the end of the frame, so the child list is still
                // enumerated in full while it is being cleared.
                foreach (Transform child in parent.transform) {
                    UnityEngine.Object.Destroy(child.gameObject);
                }
            }

            m_models = new Visitor[visitors.Length];
            playerInfos = new PvPPodiumPlayerInfo[visitors.Length];
            for (int i = 0; i < visitors.Length; i++) {
                var visitor = visitors[i];

                // 自身の親を設定
                var parentTrans = modelParents[i];
                visitor.transform.parent = parentTrans;

                // Starts 300 units below the slot; Appear_Impl tweens it to the slot origin so the
                // model rises into place.
                visitor.transform.localPosition = new Vector3(0 , -300, 0);
                visitor.transform.localRotation = Quaternion.identity;
                visitor.transform.localScale = new Vector3(visitorModelScale, visitorModelScale, visitorModelScale);

                visitor.gameObject.SetLayerRecursively(LayerManager.GameUI);
                visitor.stateManager.Enter<VisitorIdle>();
                m_models[i] = visitor;

                // プレイヤー情報を取り付け
                playerInfos[i] = ((GameObject)GameObject.Instantiate(playerInfoObj.gameObject)).GetComponent<PvPPodiumPlayerInfo>();
                playerInfos[i].gameObject.SetActive(true);

                // ユーザー情報
                var user = Session.current.SearchUserModelFromId(finishModel.ranks[i].id);
                if (user == null)
                {
                    continue; 
                }

                var rankTable = GameUI.Instance.MultiUI.PvPRankList.SearchTab(user);
                if (rankTable == null)
                {
                    continue;
                }

                playerInfos[i].NameText.SetText(user.name);
                playerInfos[i].NameText.outlineColor = rankTable.GetNameColor();
                // finishModel.rank is 1-based, so the local player's slot is rank - 1; for rank 2,
                // slot index 1 gets a yellow name and the others keep their text colour.
                playerInfos[i].NameText.SetColor( finishModel.rank -1 == i ? Color.yellow : playerInfos[i].NameText.textMesh.color);
                playerInfos[i].transform.parent = parentTrans;
                playerInfos[i].transform.localPosition = new Vector3(0, 225, -50);
                playerInfos[i].transform.localRotation = Quaternion.identity;
                // Near-zero scale hides the plate until Appear_Impl scales it to one.
                playerInfos[i].transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

                // "#,0" groups thousands, so 12345 is shown as "12,345" with the current culture's
                // separator.
                playerInfos[i].PeopleNum.text = finishModel.ranks[i].people.ToString("#,0");
             }

            // 報酬の位置と個数
            rankIcon.SetSprite("CB_UI_Icon_BattleRank" + finishModel.rank.ToString("00") + "_A_001");
            rankLabel.SetSprite("CB_UI_Text_Ranking_Result"   + finishModel.rank.ToString("00") + "_A_001");

            int rewardIndex = 0;
            // Rewards fill the slots in order; rewardIndex ends as the count used by the layout
            // switch.
            foreach (Reward reward in finishModel.rewards)
            {
                pvpRewards[rewardIndex].Setup(reward, 0);
                rewardIndex++;
            }

            // 足りない分は消しとく
            for (int i = rewardIndex; i < pvpRewards.Length; i++)
            {
                pvpRewards[i].gameObject.SetActive(false);
            }
            // Lays out the row for the number of rewards. For two rewards the slots go to x = -80
            // and 18 and the getting sprite to 202. With none, the rank icon and labels shift and
            // the getting sprite is hidden; five keeps the editor positions.
            switch (rewardIndex)
            {
                case 0:
                    rankIcon.transform.localPosition = new Vector3(-139, -3, rankIcon.transform.localPosition.z);
                    rankLabel.transform.localPosition = new Vector3(-37, -3, rankIcon.transform.localPosition.z);
                    rankLabel2.transform.localPosition = new Vector3(104, -6, rankIcon.transform.localPosition.z);
                    gettingSprite.gameObject.SetActive(false);
                    break;
                case 1:
                    pvpRewards[0].transform.localPosition = new Vector3(0, pvpRewards[0].transform.localPosition.y, pvpRewards[0].transform.localPosition.z);
                    gettingSprite.transform.localPosition = new Vector3(172, gettingSprite.transform.localPosition.y, gettingSprite.transform.localPosition.z);
                    break;
                case 2:
                    pvpRewards[0].transform.localPosition = new Vector3(-80, pvpRewards[0].transform.localPosition.y, pvpRewards[0].transform.localPosition.z);
                    pvpRewards[1].transform.localPosition = new Vector3(18, pvpRewards[1].transform.localPosition.y, pvpRewards[1].transform.localPosition.z);
                    gettingSprite.transform.localPosition = new Vector3(202, gettingSprite.transform.localPosition.y, gettingSprite.transform.localPosition.z);
                    break;
                case 3:
                    pvpRewards[0].transform.localPosition = new Vector3(-158, pvpRewards[0].transform.localPosition.y, pvpRewards[0].transform.localPosition.z);
                    pvpRewards[1].transform.localPosition = new Vector3(-57, pvpRewards[1].transform.localPosition.y, pvpRewards[1].transform.localPosition.z);
                    pvpRewards[2].transform.localPosition = new Vector3(44, pvpRewards[2].transform.localPosition.y, pvpRewards[2].transform.localPosition.z);
                    gettingSprite.transform.localPosition = new Vector3(214, gettingSprite.transform.localPosition.y, gettingSprite.transform.localPosition.z);
                    break;
                case 4:
                    pvpRewards[0].transform.localPosition = new Vector3(-211, pvpRewards[0].transform.localPosition.y, pvpRewards[0].transform.localPosition.z);
                    pvpRewards[1].transform.localPosition = new Vector3(-107, pvpRewards[1].transform.localPosition.y, pvpRewards[1].transform.localPosition.z);
                    pvpRewards[2].transform.localPosition = new Vector3(-3  , pvpRewards[2].transform.localPosition.y, pvpRewards[2].transform.localPosition.z);
                    pvpRewards[3].transform.localPosition = new Vector3(100 , pvpRewards[3].transform.localPosition.y, pvpRewards[3].transform.localPosition.z);
                    gettingSprite.transform.localPosition = new Vector3(264, gettingSprite.transform.localPosition.y, gettingSprite.transform.localPosition.z);
                    break;
                case 5:
                default:
                    break;
            }

            // Tutorial results have no rating change, so the rating box is hidden.
            if (!finishModel.isTutorial)
            {
                rateRoot.gameObject.SetActive(true);
                rateRoot.Setup(finishModel.beforeRate, finishModel.afterRate);
            }
            else
            {
                rateRoot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Detaching lets the models survive a later DestroyModelRoot, and the nulls stop Update
        /// from animating them.
        /// </summary>
        public void RemoveVisitors()
        {
            for (int i = 0; i < m_models.Length; i++) {
                m_models[i].transform.parent = null;
                m_models[i] = null;
            }
        }

        public void AppearLogo(Action onComplete)
        {
            StartCoroutine(AppearLogo_Impl(onComplete));
        }

        /// <summary>
        /// Each frame adds -80 to the velocity, a change that is not scaled by deltaTime, then
        /// moves the logo by velocity times deltaTime. When y drops below 0 the logo is clamped to
        /// y = 0 and the velocity is reversed at half speed, for example -400 becomes 200. After
        /// the third impact the loop ends and onComplete runs.
        /// </summary>
        IEnumerator AppearLogo_Impl(Action onComplete)
        {
            while (titleBoundCount < 3)
            {
                titleVelocityY +=  -80f;
                titleLogo.transform.localPosition +=  new Vector3(0, titleVelocityY, 0) * Time.deltaTime;

                if (titleLogo.transform.localPosition.y < 0) {

                    titleLogo.transform.localPosition = new Vector3( titleBasePos.x ,0f, titleBasePos.z );
                    titleBoundCount++;
                    titleVelocityY *= -0.5f;
                }
                yield return new WaitForEndOfFrame();
            }
            titleLogo.transform.localPosition = new Vector3(titleBasePos.x, 0f, titleBasePos.z);
            if (onComplete != null) onComplete();
        }

        public void Appear(Action onComplete)
        {
            StartCoroutine(Appear_Impl(onComplete));
        }

        /// <summary>
        /// Flattens the podium so the tween in Appear_Impl can grow it to full height.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            podium.transform.localScale = new Vector3(1, 0.001f, 1);
        }

        /// <summary>
        /// The logo shrinks from 2 to 1 and moves to local y 192 while the podium grows from height
        /// 0.001. The models are then released one every 0.25 s in reverse slot order, so slot 0
        /// comes last with the halo and its own sound. onComplete runs after the last 0.25 s wait,
        /// not when the final tween ends.
        /// </summary>
        IEnumerator Appear_Impl(Action onComplete)
        {
            //停止中だけど、タイトルロゴが這いずり出て表示
            confetti.SetActive(true);
            iTween.ScaleTo(titleLogo, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
            iTween.MoveTo(titleLogo, iTween.Hash("y", 192f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
            SoundManager.Instance.PlaySE("024_tap_item_get");

            // BGの台座を出現
            iTween.ScaleTo(podium, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete","OnCompleteAppearPodium","oncompletetarget",this.gameObject));

            //下段のミニキャラ登場
            while (!isNext)
            {
                yield return new WaitForEndOfFrame();
            }
            isNext = false;

            scaleCount = 0;
            for (int i = 0; i < m_models.Length; i++)
            {
                // Index (Length - 1) - i walks the slots from last to first; with four models the
                // order is 3, 2, 1, 0.
                iTween.MoveTo(m_models[ (m_models.Length - 1) - i] .gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete","OnCompleteVisitorScale","oncompletetarget",this.gameObject));
                iTween.ScaleTo(playerInfos[(m_models.Length - 1) - i].gameObject, iTween.Hash("scale", Vector3.one,  "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

                if (i == m_models.Length - 1)
                {
                    SoundManager.Instance.PlaySE("056_e_build_ex");
                    iTween.ScaleTo(halo, iTween.Hash("scale", new Vector3(2f, 2f, 1f), "time", 1f, "easetype", iTween.EaseType.easeOutQuad));
                }
                else
                {
                    SoundManager.Instance.PlaySE("118_e_pvp_result_mob");
                }
                yield return new WaitForSeconds(0.25f);
            }

            if (onComplete != null) onComplete();
        }

        void OnCompleteAppearPodium()
        {
            isNext = true;
        }
        void OnCompleteVisitorScale()
        {
            scaleCount++;
        }

        /// <summary>
        /// Grows the center background to full height and slides the rewards from x = 2000 to 0.
        /// The callback fires from OnCompleteReward when the slide ends.
        /// </summary>
        public void AppearReward(Action callback)
        {
            prizeCallback = callback;

            // センターの黒枠表示アニメーション
            iTween.ScaleTo(m_centerBG, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));

            // 報酬のスライドインアニメーション　
            iTween.MoveTo(m_rewardRoot, iTween.Hash(
                "x", 0f,
                "islocal", true,
                "time", 0.5f,
                "oncomplete", "OnCompleteReward",
                "oncompletetarget", this.gameObject,
                "easeType", iTween.EaseType.easeOutQuad));
        }

        void OnCompleteReward()
        {
            if (prizeCallback != null) prizeCallback();
        }


        /// <summary>
        /// The rewards leave toward x = -2000 while the rating box waits 0.5 s, the length of that
        /// exit, before sliding in. The callback is passed to the rating box once it arrives.
        /// </summary>
        public void RemoveRewardAndAppearRate(Action callback)
        {
            prizeCallback = callback;
            // 報酬の移動アウトオフ
            iTween.MoveTo(m_rewardRoot, iTween.Hash(
                "x", -2000f,
                "islocal", true,
                "time", 0.5f,
                "easeType", iTween.EaseType.easeInQuad));

            // レートのスライドインアニメーション
            iTween.MoveTo(rateRoot.gameObject, iTween.Hash(
                "x", 0f,
                "islocal", true,
                "time", 0.5f,
                "delay", 0.5f,
                "oncomplete", "OnCompleteAppearRating",
                "oncompletetarget", this.gameObject,
                "easeType", iTween.EaseType.easeOutQuad));
        }

        /// <summary>
        /// rateRoot.Play receives the stored callback and decides when it is invoked.
        /// </summary>
        void OnCompleteAppearRating()
        {
            rateRoot.Play(prizeCallback);
        }


        /// <summary>
        /// Asks for each slot's animation every frame; PlayVisitorAnime returns early once that
        /// state is playing, so Play is only issued when the state differs.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            PlayVisitorAnime( 0, "jump" );
            PlayVisitorAnime( 1, "waveHand" );
            PlayVisitorAnime( 2, "idle" );
            PlayVisitorAnime( 3, "thinking" );

        }

        /// <summary>
        /// Skips slots that are out of range, cleared, or have no animator, so fewer than four
        /// models is handled.
        /// </summary>
        void PlayVisitorAnime( int id, string animeName)
        {
            if (m_models.Length <= id) return;
            if (m_models[id] == null) return;
            
            Animator animator = m_models[id].animator;
            if (animator == null) return;

            if (animator.GetCurrentAnimatorStateInfo(0).IsName(animeName)) return;
            // Each restart resets the animator's local position and turns it 180 degrees about y.
            animator.transform.localPosition = UnityEngine.Vector3.zero; 
            animator.transform.localRotation = Quaternion.Euler(0f, 180f, 0); 
            animator.Play(animeName);
        }

        /// <summary>
        /// Disposes the bound ResultPodiumViewModel; without a BindingContext or with another
        /// view-model type it does nothing.
        /// </summary>
        public void Cleanup()
        {
            var bindingContext = GetComponent<BindingContext>();
            if (bindingContext == null) return;

            var viewModel = bindingContext.viewModel as ResultPodiumViewModel;
            if( viewModel == null ) return;
            viewModel.Dispose();
        }

    }
}
