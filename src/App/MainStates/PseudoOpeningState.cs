/*
 * Drives the opening sequence of the pseudo session. Entry switches the grid camera's screen
 * effect to a TV-noise shader and starts Proc. Proc starts the login request and runs
 * WaitForLoadDef alongside it, waits for asset version loading, records the opening in player
 * prefs, then waits until Forward sets m_completed. After that it sends the ad id when agreement
 * is set, downloads the current area's assets and enters PrepareGridState. The login Api is kept
 * in previousApi so WaitForLoadDef can clear its wait signal and an error retry can pass it back
 * in.
 */
using System.Collections;
using President.Common;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Networking;
using UnityEngine;

namespace President.App.MainStates
{
    public class PseudoOpeningState : LoginState
    {
        bool m_completed;
        bool m_setDefProgress;
        Api previousApi;
        bool m_loadDefCompleted;

        public PseudoOpeningState()
        {
        }

        protected override void EnterImpl()
        {
            var gridCamera = SingletonBehaviour<GridCamera>.Instance;
            if (gridCamera != null)
            {
                var screenEffect = SingletonBehaviour<GridCamera>.Instance.ScreenEffect;
                if (screenEffect != null)
                {
                    // The screen effect camera gets depth 1 and is activated; the noise shader and
                    // its parameters are set only when a rendering plane exists.
                    screenEffect.camera.depth = 1.0f;
                    screenEffect.gameObject.SetActive(true);
                    if (screenEffect.RenderingPlane != null)
                    {
                        var mat = screenEffect.RenderingPlane.renderer.material;
                        mat.shader = Shader.Find("Custom/ScreenEffect/StartTVNoise");
                        screenEffect.SetNoisePower(0.02f);
                        mat.SetFloat("_NoiseWaveSize", 20);
                        mat.SetFloat("_NoiseSpeed", -0.7f);
                    }
                }
            }

            StartCoroutine(Proc());
        }

        /// <summary>
        /// Polls each frame until DefManager is initialized, setting the progress display once a
        /// loading context appears; it then marks definitions loaded, tries the tips fade and
        /// clears the wait signal on the latest login Api, which may come from a retry.
        /// </summary>
        IEnumerator WaitForLoadDef()
        {
            while (!DefManager.isInitialized)
            {
                TrySetProgress();
                yield return null;
            }

            m_loadDefCompleted = true;
            TryShowTips();

            if (previousApi != null)
            {
                previousApi.SetWaitSignal(false);
            }
        }

        IEnumerator Proc()
        {
            TrySetProgress();
            TryShowTips();

            // m_loadDefCompleted is false on this first call, because only WaitForLoadDef sets it,
            // so the request starts with its last argument true.
            previousApi = Singleton<HttpManager>.I.HttpManagerStart(OnLogin, previousApi, true, !m_loadDefCompleted);

            StartCoroutine(WaitForLoadDef());

            while (AssetVersionManager.Instance.isLoading)
            {
                yield return null;
            }
            ObjSerializer.Dump();

            //Opening表示して。
            var prefs = SingletonBehaviour<Main>.Instance.playerPrefsModel;
            prefs.opening = true;
            prefs.Save();

            while (!m_completed) yield return 0;

            // The ad id is sent only when the agreement pref is set, using the logged-in user's
            // id.
            if (prefs.agreement)
            {
                Native.SendIdfaOrAdidWithUid(manager.currentLoginModel.self.id.ToString(),false);
            }

            bool loaded = false;
            // The asset location is taken from the area matching the user's currentAreaHash; the
            // callback stores its result and the loop below waits until it reports true.
            SingletonBehaviour<AssetDownloader>.Instance.RequestDownload(
                manager.currentLoginModel.areas.GetByHash(manager.currentLoginModel.self.currentAreaHash).def.assetLocation,
                (x) => loaded = x);
            while (!loaded) yield return 0;

            manager.RegisterAssetIndexUpdateHandler();

            Application.backgroundLoadingPriority = ThreadPriority.Low;

            manager.State<Main>()
                .Enter<PrepareGridState>()
                ;
        }

        protected override void OnCompleteError(bool flag, Error error)
        {
            // エラーの場合は通常のログインと同じく、再リクエストのためにApiを保存
            previousApi = Singleton<HttpManager>.I.HttpManagerStart(OnLogin, previousApi, true, !m_loadDefCompleted);
        }

        /// <summary>
        /// Back input does nothing during the opening.
        /// </summary>
        public override void OnBack()
        {
        }

        protected override void Forward()
        {
            // Ignored while an error is being processed; otherwise it releases Proc's wait on
            // m_completed.
            if (errorProcessing)
            {
                return;
            }

            m_completed = true;
        }

        /// <summary>
        /// Sets the fade's loading text and progress source once, the first time DefManager exposes
        /// a loading context; m_setDefProgress stops later frames from repeating it.
        /// </summary>
        void TrySetProgress()
        {
            if (!m_setDefProgress && DefManager.loadingContext != null)
            {
                SingletonBehaviour<Fade>.Instance.SetString(GameString.GetString(Message.Common_msg.LOADING_DATALOADING));
                SingletonBehaviour<Fade>.Instance.SetProgress(DefManager.loadingContext);
                m_setDefProgress = true;
            }
        }

        /// <summary>
        /// Fades out at once into the grid camera's capture texture only when tips are not active,
        /// the grid camera exists, asset versions are not loading and definitions are initialized;
        /// tried at start and again when definitions finish.
        /// </summary>
        void TryShowTips()
        {
            if (!SingletonBehaviour<Fade>.Instance.IsActivatedTips &&
                SingletonBehaviour<GridCamera>.Instance != null &&
                !AssetVersionManager.Instance.isLoading &&
                DefManager.isInitialized)
            {
                SingletonBehaviour<Fade>.Instance.camera.targetTexture = SingletonBehaviour<GridCamera>.Instance.ScreenEffect.CaptureTexture;
                SingletonBehaviour<Fade>.Instance.OutImmediate(true);
            }
        }
    }
}
