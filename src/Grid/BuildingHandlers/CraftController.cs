/*
 * Shows a completion balloon over a lab building and opens the craft lab screen when it is tapped.
 * Initialize checks that the building is a lab. It then sets up the balloon bar holder, asks the
 * server for the shared lab list and for this building's develop list, and starts a polling
 * coroutine. Every half second Process reads that session data and shows the bar's complete icon
 * when the lab entry or any develop entry is completable; otherwise it hides the bar. A missing
 * lab entry or an empty develop list triggers a fresh request. A tap on the complete button
 * reaches OnCompleteDevelop through the receiver and method name set when the bar is built.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using President.Models;

namespace President.Grid.BuildingHandlers
{
    /// <summary>
    /// 研究所の完了バルーン表示とタップ時の画面表示を管理する
    /// </summary>
    public class CraftController : BuildingHandler
    {
        /// <summary>
        /// Set up only for lab buildings, in Initialize; Process and the tap handler rely on it
        /// being there.
        /// </summary>
        private PrefabHolder<BuildingBar> m_buildingBarInstance;

        /// <summary>
        /// Cached once in Initialize; Process reads this copy rather than the model on every pass.
        /// </summary>
        private bool isLabo;

        // 現在バルーンを表示中のフラグ
        private bool isPop;

        /// <summary>
        /// Reads this handler's own building model, not the argument (none for a temporary one).
        /// </summary>
        public override bool IsCapableFor(IBuildingModel model)
        {
            BuildingModel modelElement = building.buildingModel;
            return modelElement != null && modelElement.isLabo;
        }

        // 開始
        public override void Initialize(IBuildingModel model)
        {
            // 共通処理
            BuildingModel modelElement = building.buildingModel;
            isLabo = modelElement.isLabo;
            // Non-lab buildings return here, before any bar, server request or coroutine is set
            // up.
            if (!isLabo)
            {
                return;
            }

            m_buildingBarInstance = new PrefabHolder<BuildingBar>
                (parameters.buildingBarController.buildingBar,
                instance =>
                {
                    // The bar is placed under the building's balloon root at a fixed offset and
                    // uses the auto-collect progress style.
                    instance.Initialize(building.balloonRoot, new Vector3(0, 35.0f, -110.0f),
                                        BuildingBar.ProgresType.AUTO_COLLECT, BuildingBar.CompleteType.NORMAL);
                    // The tap is routed by object and method name string, so renaming
                    // OnCompleteDevelop would silently break it.
                    instance.CompleteButton.Receiver = this.gameObject;
                    instance.CompleteButton.Method = "OnCompleteDevelop";
                },
                null);

            // The lab list lives in the session and is shared by all labs, so it is requested here
            // only if it has not loaded yet.
            if (!facade.session.isLabosLoaded)
            {
                facade.session.isLabosLoaded = false;
                HttpManager.I.GetDevelopLaboList( x => {
                    facade.session.labos = x.labos;
                    facade.session.isLabosLoaded = true;
                } );
            }
            // Clearing the per-building flag, keyed by the def id as a string, makes Process skip
            // this building until the response arrives.
            facade.session.setIsDevelopBuildongsLoadedDic( modelElement.def.id.ToString(), false );
            // モデルデータ設定
            HttpManager.I.GetDevelopBuildingList( modelElement.def.id, x => {
                facade.session.setDevelopBuildongsDic( modelElement.def.id.ToString(), x.developBuildings );
                facade.session.setIsDevelopBuildongsLoadedDic( modelElement.def.id.ToString(), true );
            } );

            // バルーン表示の有無
            StartCoroutine( Process() );
        }

        public override void OnUpdateBuilding(BuildingModel.Event evt)
        {
        }

        IEnumerator Process()
        {
            // Runs for as long as the coroutine lives; each pass decides the balloon state from
            // scratch.
            while (true)
            {
                // Starts false on every pass, so any pass that finds nothing completable hides the
                // bar.
                bool isComplete = false;
                BuildingModel modelElement = building.buildingModel;
                if (isLabo && facade.session.isLabosLoaded )
                {
                    if( facade.session.getIsDevelopBuildongsLoadedDic(modelElement.def.id.ToString() ) )
                    {
                        // 研究所チェック
                        var labo = UnityUtils.Choose( facade.session.labos.Where( l => l.buildingId == modelElement.buildingId ) );
                        // A labo just built is not in a list fetched before its Building_create
                        // reached the server: the list is fetched again, as the materials' below.
                        if( labo == null )
                        {
                            // With the flag false, later passes skip every check until the new
                            // list arrives.
                            facade.session.isLabosLoaded = false;
                            HttpManager.I.GetDevelopLaboList( x => {
                                facade.session.labos = x.labos;
                                facade.session.isLabosLoaded = true;
                            } );
                        }
                        else if( labo.isCompletable )
                        {
                            // バルー更新
                            if (!isPop)
                            {
                                isPop = true;
                            }
                            // A completable lab entry wins: develop entries are not checked on
                            // that pass.
                            m_buildingBarInstance.SafeSetActive(true);
                            m_buildingBarInstance.instance.ProgressBar.SetActiveWeak(false);                        
                            m_buildingBarInstance.instance.CompleteIcon.SetActiveWeak(true);
                            isComplete = true;
                        } else {
                            // 資材チェック
                            var developBuildings = facade.session.getDevelopBuildongsDic(modelElement.def.id.ToString());
                            
                            // No break: every completable entry sets the same state, and one is
                            // enough to show the icon.
                            foreach( var develop in developBuildings )
                            {
                                if( develop.isCompletable )
                                {
                                    // バルー更新
                                    if (!isPop)
                                    {
                                        isPop = true;
                                    }
                                    m_buildingBarInstance.SafeSetActive(true);
                                    m_buildingBarInstance.instance.ProgressBar.SetActiveWeak(false);                        
                                    m_buildingBarInstance.instance.CompleteIcon.SetActiveWeak(true);
                                    isComplete = true;
                                }
                            }
                            // An empty list counts as not yet filled and is requested again. Until
                            // the reply, the cleared flag keeps the bar hidden.
                            if( developBuildings.Count() == 0 )
                            {
                                facade.session.setIsDevelopBuildongsLoadedDic( modelElement.def.id.ToString(), false );
                                HttpManager.I.GetDevelopBuildingList( modelElement.def.id, x => {
                                    facade.session.setDevelopBuildongsDic( modelElement.def.id.ToString(), x.developBuildings );
                                    facade.session.setIsDevelopBuildongsLoadedDic( modelElement.def.id.ToString(), true );
                                } );
                            }
                        }
                    }
                }
                
                if (!isComplete)
                {
                    m_buildingBarInstance.SafeSetActive(false);
                    isPop = false;
                }
                
                // New server data therefore shows up within about half a second of landing in the
                // session.
                yield return new WaitForSeconds(0.5f);
            }
        }
        
        // 研究開発完了
        public void OnCompleteDevelop()
        {
            // Plays the tap sound, then emits SHOW_CRAFT_LABO with this building's model.
            global::SoundManager.Instance.PlaySE("001_tap_ok");
            BuildingModel modelElement = building.buildingModel;
            facade.loginUser.Emit(UserModel.EventType.SHOW_CRAFT_LABO, modelElement);
        }
        
        protected override void OnReleaseImpl()
        {
            // Hides the bar when the handler is released.
            m_buildingBarInstance.SafeSetActive(false);
        }
    }
}
