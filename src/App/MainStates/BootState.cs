using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Body = System.Collections.IEnumerator;
using President.ViewModels;
using President.Assets;
using President.Models;
using President.Views;

namespace President.App.MainStates
{
    public class BootState : Base, IProgressable
    {
        bool m_loadDefInvoked;
        float m_initializeProgress;

        //---------------
        // IProgressable
        //---------------
        float IProgressable.value
        {
            get { return m_initializeProgress; }
        }

        //-------------------
        // State Transitions
        //-------------------
        public BootState() : base()
        {

        }

        //--------------
        // State Events
        //--------------
        void ClearSingleton()
        {
            AssetPreDownloader.Reset();
            AssetVersionManager.Reset();
            LocalNotificationManager.Reset();
            PrefabCache.Reset();
            ProfilingMarker.Reset();
            PurchaseListManager.Reset();
        }

        protected override void EnterImpl()
        {
            m_loadDefInvoked = false;
            ClearSingleton();

            //不要な通信をさせてしまわないように。
            manager.UnregisterAssetIndexUpdateHandler();
            //AssetIndexを読む前に、このフラグはfalseにすること。
            AssetVersionManager.Instance.autoUpdate = false;

            ApiRegionManager.Instance.RequestApiRegions(HandleGetApiRegions);
            

            SetupEditorEnvironment();

            Application.backgroundLoadingPriority = ThreadPriority.High;
            Application.targetFrameRate = 30;

            //アウトライン調整
            Shader.SetGlobalFloat("_OutlineSize", 1.3f);

            m_initializeProgress = 0.0f;
            SingletonBehaviour<Fade>.Instance.SetString(GameString.GetString(Message.Common_msg.LOADING_CONNECTING));

            Native.Instance.setAcv(Env.compatibilityVersion);
            Native.Instance.setAcvMinor(Env.minorVersion);
        }

        public override void OnBack(){
            //Boot状態は終了処理を行わない
        }

        void HandleGetApiRegions(Error error){
            if(error.hasError == false){
                m_initializeProgress = 0.3f;

                //アセットインデックスの読み込み
                AssetVersionManager.Instance.LoadAssetIndex(
                    HandleAssetIndexUpdate,
                    (name) => {
                        if (name == "Def")
                        {
                            LoadDef();
                        }
                    }
                );

                
            }else{
                this.ProcessError(error, (e)=>{
                    //リトライ
                    ApiRegionManager.Instance.RequestApiRegions(HandleGetApiRegions);
                }, Panel.Layer.FRONTMOST);
            }
        }

        Body UpdateAssetVersionLoading(List<IProgressable> progresses)
        {
            int current = 0;
            int all = progresses.Count;
            foreach (var p in progresses)
            {

                while (p.value < 1.0f)
                {
                    yield return null;
                }
                m_initializeProgress = current / all * (1.0f - 0.3f) + 0.3f;
            }
        }

        void HandleAssetIndexUpdate(bool succeeded){
            if(succeeded){
                if (!m_loadDefInvoked)
                {
                    LoadDef();
                }

                AssetVersionManager.Instance.autoUpdate = true;

                m_initializeProgress = 1.0f;
                Forward();
            }else{

                ShowAlert(GameString.GetString(Message.Common_msg.NETWORK_ERROR_CONNECTION), () => {
                    AssetVersionManager.Instance.RequestUpdateIndex(HandleAssetIndexUpdate);
                });
            }
        }

        void ShowAlert(string message, Action onComplete)
        {
            var alert = panels.Show<PanelGeneralAlert>("GeneralAlertPanel", null, Panel.Layer.FRONTMOST);
            alert.OnOk += onComplete;
            alert.message = message;

        }

        void LoadDef(){
            if(m_loadDefInvoked){
                return;
            }
            m_loadDefInvoked = true;



            DefManager.MarkUninitialize();

            var locations = DefManager.GetLocations();

            var avm = AssetVersionManager.Instance;
            foreach (var loc in locations){
                if (avm.UpdateAvailable(loc)){
                    avm.DeleteCache(loc);
                }
            }

            var downloads = AssetDownloader.Instance.RequestDownload(locations, (succeeded) => {
                if(succeeded){
                    DefManager.OnCatchException += manager.HandleDefLoadingError;
                    DefManager.Unload();
                    DefManager.InitialLoad(() => {
                        DefManager.OnCatchException -= manager.HandleDefLoadingError;
                    });
                }else{
                    manager.HandleDefDownloadError();
                }
            });

			AssetDownloadingContext[] notEmptyDownloads = downloads.FindAll((x) => x != AssetDownloadingContext.nullContext).ToArray();
			if (notEmptyDownloads.Length > 0)
			{
				SingletonBehaviour<Fade>.Instance.SetString(GameString.GetString(Message.Common_msg.LOADING_DOWNLOADING));
				SingletonBehaviour<Fade>.Instance.SetProgress(notEmptyDownloads);
			}
        }

        void Forward(){
            //プレイヤー設定の適用
            manager.playerPrefsModel.Apply();

            //規約に同意してない場合はServiceEnd見ない。同意してるけど、ApiRegionがアップデートされてないときは見る
            if (ApiRegionManager.Instance.serviceEnd || !manager.playerPrefsModel.agreement){
				manager.State<Main>().Enter<TitleState>();
            } else if (Main.isErrorReboot) {
				manager.State<Main>().Enter<TitleState>();
			}else{
                manager.State<Main>().Enter<PseudoOpeningState>();
            }
        }

        void SetupEditorEnvironment(){
            //エディタでのみ発申請シミュレートモードへ。
            #if UNITY_EDITOR
            if(!manager.isUnityRemoteEnabled){
                Native.Instance.enableSendWarningSimulate();
            }
            #endif
        }
    }
}
