/*
 * Drives the title screen. On entry a coroutine waits for the grid camera and requests the opening
 * BGM, the title background and the opening prefab. Once the background has loaded, it shows the
 * background and the panel and wires the panel's view model events to handlers here. Pressing
 * start fades out and then either goes straight to PseudoOpeningState after an error reboot, or
 * plays the opening movie through the screen-effect capture texture until it is skipped or gone.
 * The asset holders and instantiated objects are fields shared by the load callbacks, the
 * coroutines and LeaveImpl, which destroys the objects, stops both BGMs and releases the title and
 * opening assets.
 */
using UnityEngine;
using System.Collections;

using President.Grid;
using President.ViewModels;
using President.Views;
using President.Models.WebPage;

namespace President.App.MainStates
{
using TitleStates;
using SetUpStates;

public class TitleState : Base
{
	/// <summary>
	/// Filled only by the PrepareBGM callback; Opening waits until this is non-null before showing
	/// the movie.
	/// </summary>
	private AssetHolder assetOpeningBGM;
	private AssetHolder assetOpening;
	private AssetHolder assetTitle;

	private GameObject opening;
	private GameObject titleBG;
	private TitlePanel panel;

	/// <summary>
	/// Guards OnStart so repeated start input runs the fade and transition once; nothing in this
	/// state resets it.
	/// </summary>
	private	bool isStartPressed = false;
	/// <summary>
	/// Set by the panel's skip callback and read by the wait loop in Opening to end the movie.
	/// </summary>
	private	bool isSkipMovie = false;

	private DispSubtitle dispSubtitle;
	/// <summary>
	/// Set by ShowWebView; once set, OnBack hides this panel instead of running the base back
	/// handling.
	/// </summary>
	private PanelWebView m_panelWebView;
	
	protected override void EnterImpl ()
	{
		// Loading runs as a coroutine so EnterImpl returns at once while assets arrive over later
		// frames.
		StartCoroutine (Process ());
	}

	protected override void LeaveImpl ()
	{
		// Each cleanup is null-checked because leaving can happen before Process has created these
		// objects or received the assets.
		if (panel != null) {
			panel.Hide ();
			panel = null;
		}

		if (GridCamera.Instance != null) {
			// Process switches the screen effect off for the title, so it is switched back on for
			// later states.
			GridCamera.Instance.ScreenEffect.gameObject.SetActive (true);
		}

		if (SoundManager.Instance != null) {
			// Both names are stopped because leaving can happen during the title music or during
			// the opening movie.
			SoundManager.Instance.StopBGM ("OpeningBGM", 1.0f);
			SoundManager.Instance.StopBGM ("02_cty_bgm_Title", 1.0f);
		}

		if (opening != null) {
			UnityEngine.Object.Destroy(opening);
			opening = null;
		}
		if (titleBG != null) {
			UnityEngine.Object.Destroy(titleBG);
			titleBG = null;
		}

		if (assetOpening != null) {
			assetOpening.RequestRelease("default");
			assetOpening = null;
		}
		if (assetTitle != null) {
			assetTitle.RequestRelease("default");
			assetTitle = null;
		}

		base.LeaveImpl ();
	}

	IEnumerator Process () 
	{
		// The grid camera singleton may not exist yet right after startup, so this polls once per
		// frame.
		while (GridCamera.Instance == null) {
			yield return null;
		}

		// Kept off while the title is shown; Opening turns it back on for the movie.
		GridCamera.Instance.ScreenEffect.gameObject.SetActive (false);

		// 起動直後だとScriptObjectのinstantiateに失敗する？アンパイ
		SoundManager.Instance.PrepareBGM ("OpeningBGM", delegate(AssetHolder asset) {
			assetOpeningBGM = asset;
		});

		string loadTitleBG = "TitleBG";
		// When the service has ended, a different background prefab from the same Title bundle is
		// loaded.
		if (ApiRegionManager.Instance.serviceEnd) {
			loadTitleBG = "TitleCloseBG";
		}

		// 先にタイトル背景のロードをかける
		AssetLoadingContext titleLoadContext = AssetLoader.Instance.LoadAsset(AssetLocation.PrefabBundle("Title", loadTitleBG), delegate(AssetHolder a) {
			assetTitle = a;
		});

		//opening load
		AssetLoader.Instance.LoadAsset(AssetLocation.PrefabBundle("Title", "Opening"), delegate(AssetHolder a) {
			assetOpening = a;
		});

		//Load表示
		Fade.Instance.SetString(GameString.GetString(Message.Common_msg.LOADING_DOWNLOADING));
		Fade.Instance.SetProgress(titleLoadContext);

		// assetTitle is set only by the load callback above, so this is the wait for the
		// background; the opening asset may still be loading.
		while (assetTitle == null) {
			yield return new WaitForEndOfFrame();
		}

		//読み込みが満了した段階でタイトル背景を表示させる
		yield return new WaitForEndOfFrame();
		Fade.Instance.InImmediate();

		titleBG = (GameObject)GameObject.Instantiate(assetTitle.asset as GameObject);
		// Parented to the UI camera with an identity local transform so the background sits at the
		// camera's origin.
		titleBG.transform.parent = UICamera.Instance.mainCamera.transform;
		titleBG.transform.localPosition = Vector3.zero;
		titleBG.transform.localRotation = Quaternion.identity;
		titleBG.transform.localScale = Vector3.one;

		TitleViewModel vm = new TitleViewModel();
		vm.OnServiceEnd	+= OnServiceEnd;
		vm.OnStart		+= OnStart;
		vm.OnAdvanced	+= OnAdvancedLogin;
		vm.OnCache		+= OnDeleteCache;
		
		// The shown panel also becomes m_basePanel.
		this.panel = panels.Show<TitlePanel>("TitlePanel", vm);

		panel.onSkipMovie = this.OnSkipMovie;
		
		this.m_basePanel = panel;
		
		SoundManager.I.PlayBGM ("02_cty_bgm_Title");

		NetworkNative.checkReferrerSendToAppBrowser ();
	}

	void OnServiceEnd()
	{
		// Players whose agreement flag is stored get the ServiceEnd page; all others get the
		// new-user variant.
		if (manager.playerPrefsModel.agreement) {
			this.ShowWebView(new ServiceEnd());
		} else {
			this.ShowWebView(new ServiceEndNewUser());
		}
	}
	
	void OnStart()
	{
		//over ride back
		if (isStartPressed) return;
		// Set before the fade starts, so input arriving during the fade-out is ignored.
		isStartPressed = true;

		SoundManager.Instance.StopBGM("02_cty_bgm_Title");
		SoundManager.Instance.PlaySE("pa_002");
		
		// Once the fade-out ends, an error reboot skips the movie and clears the flag; otherwise
		// the title background is destroyed and the opening movie starts.
		UnityUtils.InvokeAfterCoroutine(this, Fade.Instance.Out(), () => {
			if(Main.isErrorReboot){
				Main.isErrorReboot = false;
				if (opening != null) {
					UnityEngine.Object.Destroy(opening);
					opening = null;
				}
				Enter<PseudoOpeningState>();
			}else{
				if (titleBG != null) {
					UnityEngine.Object.Destroy(titleBG);
					titleBG = null;
				}
				StartCoroutine(Opening());
			}
		});
	}

	/// <summary>
	/// Waits for both opening assets, shows the movie with a TV-noise screen effect, then fades out
	/// and enters PseudoOpeningState once the movie object is gone or skip was pressed.
	/// </summary>
	IEnumerator Opening()
	{
		while (assetOpening == null || assetOpeningBGM == null)	yield return new WaitForEndOfFrame();
		
		// opening movie + SE
		opening = (GameObject)GameObject.Instantiate(assetOpening.asset as GameObject);
		opening.transform.parent = UICamera.Instance.mainCamera.transform;
		opening.transform.localPosition = Vector3.zero;
		opening.transform.localRotation = Quaternion.identity;
		opening.transform.localScale = Vector3.one;

		// The subtitle object comes from Resources, not the bundle. If the movie has an
		// AnimationEventListener, its events go to the subtitle object, which is moved beside the
		// listener and bound to the first orthographic camera found there.
		dispSubtitle = ((GameObject)GameObject.Instantiate(Resources.Load("Title/DispSubtitle"))).GetComponent<DispSubtitle>();
		AnimationEventListener listener = opening.GetComponentInChildren<AnimationEventListener>();
		if (listener != null) {
			listener.SendTarget = dispSubtitle.gameObject;
			dispSubtitle.transform.parent = listener.transform.parent.transform;
			dispSubtitle.transform.localPosition = Vector3.zero;
			dispSubtitle.transform.localRotation = Quaternion.identity;
			dispSubtitle.transform.localScale = Vector3.one;
			foreach(Camera cam in dispSubtitle.transform.parent.GetComponentsInChildren<Camera>()) {
				if (cam.orthographic) {
					dispSubtitle.parentCamera = cam;
					break;
				}
			}
		}

		// Every camera in the movie renders into the capture texture, so the movie is seen through
		// the noise shader rather than directly.
		foreach(Camera filmcam in opening.GetComponentsInChildren<Camera>()){
			filmcam.targetTexture = GridCamera.Instance.ScreenEffect.CaptureTexture;
		}

		// set screen effect shader
		GridCamera.Instance.ScreenEffect.gameObject.SetActive(true);
		// The movie stays inactive while the shader and noise values are set. It is activated only
		// after the panel switches to skip mode and the fade-in starts.
		opening.SetActive(false);
		Material mat = GridCamera.Instance.ScreenEffect.RenderingPlane.renderer.material;
		mat.shader = Shader.Find ("Custom/ScreenEffect/StartTVNoise");
		GridCamera.Instance.ScreenEffect.SetNoisePower (0.02f);
		mat.SetFloat ("_NoiseWaveSize", 20.0f);
		mat.SetFloat ("_NoiseSpeed", -0.7f);
	
		panel.HideTitleAndDispSkip ();
		Fade.Instance.In();
		opening.SetActive(true);
		yield return new WaitForEndOfFrame();

		// play BGM
		SoundManager.Instance.PlayLoadedBGM ("OpeningBGM");
		// Loops until the opening object is destroyed or OnSkipMovie runs, forcing the
		// screen-effect camera depth to 0 each frame.
		while (opening != null && !isSkipMovie) {
			GridCamera.Instance.ScreenEffect.camera.depth = 0;
			yield return null;
		}
		
		UnityUtils.InvokeAfterCoroutine(this, Fade.Instance.Out(), () => {
			if (opening != null) {
				UnityEngine.Object.Destroy(opening);
				opening = null;
			}
			Enter<PseudoOpeningState>();
		});
	}

	void OnSkipMovie()
	{
		isSkipMovie = true;
	}
	
	void OnAdvancedLogin()
	{
		this.State<TitleState>().Enter<AdvancedLoginSelectState>();
	}
	
	void OnDeleteCache()
	{
		// The cache is deleted and the app rebooted only on confirmation; the cancel callback does
		// nothing.
		gameUI.ShowConfirmPanel(GameString.GetString(Message.Common_msg.OPTION_CLEAR_CACHE_CONFIRM), () => {
			CacheUtil.DeleteCache();
			Main.RebootImmediate();
		}, () => {
		});
	}

	void SwapShaderForUnityEditor (GameObject target)
	{
	}

	private void ShowWebView(IWebPage page)
	{
		WebViewViewModel vm = new WebViewViewModel(page.title);
		// Close and back requests both tear down the web view and hide the panel.
		vm.OnRequestClose += () =>
		{
			m_panelWebView.DestroyWebView();
			m_panelWebView.Hide();
		};
		vm.OnRequestBack += () =>
		{
			m_panelWebView.DestroyWebView();
			m_panelWebView.Hide();
		};
		
		m_panelWebView = PanelManager.Instance.Show<PanelWebView>(page.panelPrefab, vm);
		// Web view setup waits until the panel reports it was shown, and passes OnWebViewEvent as
		// the message handler.
		m_panelWebView.PanelShowed += () =>
		{
			WebViewState.WebViewSetUp(m_panelWebView, page, this.OnWebViewEvent);
		};
	}
	
	private void OnWebViewEvent(string msg)
	{
		if (string.IsNullOrEmpty(msg))
		{
			return;
		}
		
		// mailto messages are opened unchanged. For browser messages the prefix is stripped, so
		// browser:X opens X. Any other message is ignored.
		if (msg.StartsWith ("mailto:"))
		{//	メールアドレス
			Application.OpenURL(msg);
		}
		else if (msg.StartsWith ("browser:"))
		{//	外部ブラウザ
			string path = msg.Substring("browser:".Length);
			Application.OpenURL(path);
		}
	}
	
	public override void OnBack()
	{
		// A web view that has been opened takes the back press, and the base handling is skipped.
		if (null != m_panelWebView)
		{
			m_panelWebView.DestroyWebView();
			m_panelWebView.Hide();
			return ;
		}
		
		base.OnBack ();
	}
}

}
