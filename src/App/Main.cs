/*
 * Drives the app from boot to play as a singleton behaviour: it loads player prefs, enters the
 * boot state, loads the "game" scene additively, and later builds a session from the current login
 * model for single, bet-multi, multi, pseudo-multi or visited-city play. Login models arrive
 * through AcquireLoginModel, and the state machine then runs the matching setup coroutine. Each
 * setup cleans the grid, derives a session, initializes GridFacade and GameUI, and stores what
 * later visits reuse. API, websocket, action and logged exceptions are routed into the current
 * MainStates.Base state, which freezes, and its error callback reboots by reloading the "main"
 * scene. It also plays the shader-swapping camera transition that precedes PvP play.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Assets;
using President.Batchings;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Tweening;
using President.ViewModels;
using President.Tutorial;
using President.Networking;
using President.Models.Apis;

namespace President.App
{
	public partial class Main : SingletonBehaviour<Main>, IFramerateRequester
	{
		/// <summary>
		/// UpdateBootCheck compares the static errorCount with this every frame unless isBooting is
		/// set. Reaching 255 resets the count, marks isErrorReboot, clears defs and reboots.
		/// </summary>
		public const int ERROR_REBOOT_COUNT = 255;



		/// <summary>
		/// The screen-effect material captured by PlayPvPStartEffect, so that OnUpdatePickupScanPvP
		/// can drive its _Rate. It stays null until that coroutine reaches the camera step.
		/// </summary>
		private Material moveEffectScreenMaterial;
		/// <summary>
		/// Keyed by each material's original shader name, so the restore step can call
		/// Shader.Find(key). A material is listed before its MovePvP variant is looked up, so one
		/// without a variant is still listed, gets _Rate and _MoveRate, and has its own shader set
		/// back at the end.
		/// </summary>
		private Dictionary<string, List<Material>> swapMaterials = new Dictionary<string, List<Material>>();
		/// <summary>
		/// Head buildings darkened by the PvP effect, whose segment colours are reset once the
		/// effect ends.
		/// </summary>
		private List<Building> targetBuildings = new List<Building>();

		private Fade fade;
		private LetterBox letterBox;



		/// <summary>
		/// Mainクラスを作り直さないでリブートする時にtrue
		/// </summary>
		public static bool rebooting;

		/// <summary>
		/// Set only through AcquireLoginModel. Each setup coroutine casts it to the concrete login
		/// type it expects.
		/// </summary>
		public LoginModel currentLoginModel { get; private set; }
		public UserModel loginUserModel;
		public AreaModel loginAreaModel;
		public List<GameUIElement.Behaviour> loginLockUIs;
		public PlayerPrefsModel playerPrefsModel;
		public SettingModel settingModel;
		/// <summary>
		/// Setting from the last SingleLoginModel. Other playing logins override their own setting
		/// with it.
		/// </summary>
		public SettingModel lastValidSetting;
		public Session pseudoSession;

		/// <summary>
		/// Set by SinglePlayStart, consumed once by Setup and cleared by ChangeAreaStart.
		/// </summary>
		[SerializeField]
		private SerializableAsset<Instructions>.Ref m_nextInstructions;
		private EventQueue m_queue = new EventQueue();



		/// <summary>
		/// Static, so it keeps its value across the scene reload that Reboot performs.
		/// </summary>
		public static int errorCount;

		public static bool isErrorReboot;

		public static bool isBooting;


		/// <summary>
		/// The queue is initialized with a user, and sometimes missions, by every setup coroutine.
		/// </summary>
		public EventQueue eventQueue
		{
			get { return m_queue; }
		}
		public bool isShowWebView { get; set; }
		public bool isReloadMulti { get; set; }

		/// <summary>
		/// Events queued before the next single-play login. Setup replays them onto the user before
		/// deriving the session, then clears the list.
		/// </summary>
		private List<UserModel.Event> reservedEvent = new List<UserModel.Event>();
		public void ReserveNextLogin(UserModel.Event ev)
		{
			reservedEvent.Add(ev);
		}

		AsyncOperation loadGameScene;
		public bool IsFinishLoadGameScene
		{
			// Stays false until _Start has begun the additive "game" load and that load has
			// finished.
			get { return loadGameScene != null && loadGameScene.isDone; }
		}

		/// <summary>
		/// Requests the SLEEP rate while in InGameState and the ACTIVE rate in every other state.
		/// </summary>
		FramerateController.State IFramerateRequester.GetRate()
		{
			var state = this.GetCurrentState();

			if (state is App.MainStates.InGameState)
			{
				return FramerateController.State.SLEEP;
			}
			else
			{
				return FramerateController.State.ACTIVE;
			}
		}

		#region PvP開始演出

		/// <summary>
		/// PvP用ロード開始演出の再生
		/// </summary>
		/// <returns>The pv pstart effect.</returns>
		private IEnumerator PlayPvPStartEffect(Action onComplete)
		{
			// Runs about 4 seconds: a 0.5 s wait after the screen shader swap, a 0.5 s zoom and
			// move, a 1 s scan and colour-in, a 1 s move and a 1 s colour-out. onComplete then
			// runs last.
			var trigger = SingletonBehaviour<GridFacade>.Instance;
			trigger.StartPvPStartEffect();



			//ロック
			SingletonBehaviour<GridInput>.Instance.Lock();

			//ターゲットのビルを探す
			Building target = null;
			// Takes the first building whose def type is a head and ignores any later ones.
			foreach (var building in trigger.buildings)
			{
				if (building.model.def.type.isHead)
				{
					target = building;
					break;
				}
			}
			// With no head building there is nothing to focus on, so input and the grid mode are
			// restored at once. onComplete still runs so the caller's state change happens.
			if (target == null)
			{
				SingletonBehaviour<GridInput>.Instance.Unlock();
				trigger.StartNormal();
				if (onComplete != null)
				{
					onComplete();
				}
				yield break;
			}

			//足元以外を暗くして透過を消す
			target.sprite.EachSegment((ss) =>
			{
				// Sets the second ColorEffect value to 1 for the target. The restore step sets it
				// back to 0.
				ss.SetColor(Color.white, new ColorEffect(0f, 1f));
			});
			this.targetBuildings.Add(target);

			//pvpprefabとをスワップ
			foreach (var mat in SingletonBehaviour<LayeredBatchingManager>.Instance.Materials)
			{
				if (mat == null) continue;

				// A material already on a MovePvP shader would record the PvP shader as its
				// original, so it is logged and skipped.
				if (mat.shader.name.Contains("MovePvP"))
				{
					//すでにスワップしている場合はスキップ
					Debug.LogError("Error! Please check that PlayPvPStartEffect() are called twice! ");
					continue;
				}
				if (!swapMaterials.ContainsKey(mat.shader.name))
				{
					swapMaterials.Add(mat.shader.name, new List<Material>());
				}
				swapMaterials[mat.shader.name].Add(mat);

				// For example a material on shader "Foo" is switched to "FooMovePvP" and listed
				// under "Foo".
				var shaderName = string.Format("{0}MovePvP", mat.shader.name);
				var pvpShader = Shader.Find(shaderName);
				if (pvpShader == null)
				{
					continue;
				}
				//PVP用のシェーダーにする前にカラーレートリセット
				mat.SetVector("_PvPColorRate", Vector4.zero);
				mat.shader = pvpShader;
			}


			//引きよっていく演出

			var camera = SingletonBehaviour<GridCamera>.Instance;

			GameUI.Instance.Lock();


			var mainScreenMaterial = SingletonBehaviour<GridCamera>.Instance.ScreenEffect.RenderingPlane.renderer.material;
			moveEffectScreenMaterial = mainScreenMaterial;
			// Kept so the screen material can go back to its own shader after the 1 s scan.
			var prevShader = mainScreenMaterial.shader;

			//シェーダ差し替え
			mainScreenMaterial.shader = Shader.Find("Custom/ScreenEffect/MovePvP");

			yield return new WaitForSeconds(0.5f);

			//ズーム・移動させる
			camera.ZoomTo(camera.PinchMin, 0.5f);
			// Zoom and move both take 0.5 s, matching the wait that follows, so the camera settles
			// before the scan starts.
			camera.MoveTo(GridFacade.GridToWorld(target.pos), 0.5f, Methods.easeOutQuad);

			yield return new WaitForSeconds(0.5f);

			//SE
			Singleton<SoundManager>.Instance.PlaySE("017_e_teleport_start");

			// This global grid alpha is set to 0 here and is not set back in this coroutine.
			Shader.SetGlobalFloat("_GridAlpha", 0f);

			//移動スキャン開始
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 2f, "time", 1.0f, "onupdate", "OnUpdatePickupScanPvP"));

			//色開始
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1.0f, "onupdate", "OnUpdatePickupColorPvP"));

			yield return new WaitForSeconds(1.0f);

			//シェーダー差し替え
			mainScreenMaterial.shader = prevShader;

			//移動開始
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1.0f, "onupdate", "OnUpdatePickupMovePvP"));

			yield return new WaitForSeconds(1.0f);

			//色終了
			iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1.0f, "onupdate", "OnUpdatePickupColorPvP"));

			yield return new WaitForSeconds(1.0f);


			//ロック解除
			SingletonBehaviour<GridInput>.Instance.Unlock();
			GameUI.Instance.Unlock();


			// Input locks are released and the grid returns to normal before shaders are restored,
			// all in the same frame.
			trigger.StartNormal();

			//シェーダーを元に戻す
			foreach (var mats in swapMaterials)
			{
				foreach (Material mat in mats.Value)
				{
					if (mat == null) continue;
					// Looks the original shader up by the name that keys the list.
					mat.shader = Shader.Find(mats.Key);
				}
			}

			foreach (var building in targetBuildings)
			{
				if (building == null) continue;
				//足元を元に戻す
				building.sprite.EachSegment((ss) =>
				{
					ss.SetColor(Color.white, new ColorEffect(0f, 0f));
				});
			}

			//コールバック
			if (onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// Used twice: colour-in from 0 to 1, then colour-out from 1 to 0. Each call drives the
		/// background mono rate and _Rate on every listed material.
		/// </summary>
		private void OnUpdatePickupColorPvP(float value)
		{
			SingletonBehaviour<GridFacade>.Instance.OnUpdateBGMono(value);
			foreach (var mats in swapMaterials)
			{
				foreach (Material mat in mats.Value)
				{
					if (mat == null) continue;
					mat.SetFloat("_Rate", value);
				}
			}
		}

		/// <summary>
		/// Writes _Rate on the screen material only. The colour update writes the same property
		/// name on the building materials.
		/// </summary>
		private void OnUpdatePickupScanPvP(float value)
		{
			moveEffectScreenMaterial.SetFloat("_Rate", value);
		}

		/// <summary>
		/// Drives _MoveRate from 0 to 1 on every listed material during the move phase.
		/// </summary>
		private void OnUpdatePickupMovePvP(float value)
		{
			foreach (var mats in swapMaterials)
			{
				foreach (Material mat in mats.Value)
				{
					if (mat == null) continue;
					mat.SetFloat("_MoveRate", value);
				}
			}
		}
		#endregion

		public MainStates.Base GetState()
		{
			// Returns null when the current state is not a MainStates.Base.
			return this.GetCurrentState() as MainStates.Base;
		}

		public bool isReadyForNotify
		{
			get
			{
				// Reports not ready when there is no Base state.
				MainStates.Base state = GetState();
				if (state == null) { return false; }

				return state.isReadyForNotify;
			}
		}

		/// <summary>
		/// Clears the rebooting flag, reuses an existing Fade singleton or instantiates one as a
		/// child, and creates the letterbox camera and the prefab-cache root under this object.
		/// </summary>
		protected void Awake()
		{
			NativePlugins.Init();

			Main.rebooting = false;

			fade = SingletonBehaviour<Fade>.Instance;
			if (fade == null)
			{
				fade = ((GameObject)Instantiate(Resources.Load("Common/Fade"))).GetComponent<Fade>();
				fade.name = "Fade";
				fade.transform.parent = this.transform;
				fade.transform.localPosition = Vector3.zero;
				fade.transform.localRotation = Quaternion.identity;
				fade.transform.localScale = Vector3.one;
			}
			// Sets the fade to its out state straight away, with no transition.
			fade.OutImmediate(false);

			if (letterBox == null)
			{
				letterBox = ((GameObject)Instantiate(Resources.Load("Common/LetterBoxCamera"))).GetComponent<LetterBox>();
				letterBox.name = "LetterBox";
				letterBox.transform.parent = this.transform;
				letterBox.transform.localPosition = Vector3.zero;
				letterBox.transform.localRotation = Quaternion.identity;
				letterBox.transform.localScale = Vector3.one;
			}

			GameObject prefabCacheRoot = new GameObject("PrefabCacheRoot");
			prefabCacheRoot.transform.parent = this.transform;
			prefabCacheRoot.transform.localPosition = Vector3.zero;
			prefabCacheRoot.transform.localRotation = Quaternion.identity;
			prefabCacheRoot.transform.localScale = Vector3.one;
			// PrefabCache is handed this root through invalidObjectRoot.
			PrefabCache.Instance.invalidObjectRoot = prefabCacheRoot.transform;
		}

		protected void Start()
		{
			_Start();
		}

		private void _Start()
		{
			// Prefs are loaded first because the sound volumes, region and push flags below all
			// read them.
			playerPrefsModel = PlayerPrefsModel.Load();

			Singleton<SoundManager>.Instance.ApplySettings(playerPrefsModel.BGMVolume, playerPrefsModel.SEVolume);

			this.State().Enter<MainStates.BootState>();

			ActionSender.Instance.OnError += HandleActionError;

			Application.RegisterLogCallback(HandleLog);

			// Runs as a coroutine because MultiPlayManager may not exist yet.
			StartCoroutine(RegisterWebSocketErorrHandler());


			FramerateController.Instance.Register(this);

			/* 国際対応を見据えた対応 */
			ApiRequester.Instance.cityRegion = playerPrefsModel.region;

			// IsFinishLoadGameScene reports when this additive load is done.
			loadGameScene = Application.LoadLevelAdditiveAsync("game");


			InputManager.Instance.OnBack += OnBack;

			/* ローカルプッシュ.初期化 */
			Singleton<LocalNotificationManager>.Instance.Initialize();
			Singleton<LocalNotificationManager>.Instance.SetSetting(playerPrefsModel.PushEnabled, playerPrefsModel.PushPvPEnabled);


		}

		IEnumerator RegisterWebSocketErorrHandler()
		{
			// Yields a frame at a time until the manager exists, then subscribes the websocket
			// error handler once.
			while (MultiPlayManager.Instance == null)
			{
				yield return 0;
			}

			MultiPlayManager.Instance.OnError += HandleWebsocketError;
		}

		public void AcquireLoginModel(LoginModel login)
		{
			currentLoginModel = login;

			// Only the exact SingleLoginModel type records its setting as the last valid one. Any
			// other playing login, including a subclass of SingleLoginModel, is overridden from
			// that setting instead.
			if (currentLoginModel is PlayingLoginModel)
			{
				settingModel = (currentLoginModel as PlayingLoginModel).setting;
				if (currentLoginModel.GetType() == typeof(SingleLoginModel))
				{
					lastValidSetting = settingModel;
				}
				else
				{
					//Overrideは空文字無視するので新規値と現状設定値は入れ替え。
					settingModel.Override(lastValidSetting);
				}
			}

			// A login that is not a PlayingLoginModel leaves settingModel unchanged, so the
			// earlier setting is applied again.
			if (settingModel != null)
			{
				settingModel.Apply();
			}
		}

		public void RegisterAssetIndexUpdateHandler()
		{
			Singleton<AssetVersionManager>.Instance.OnIndexUpdated += OnAssetIndexUpdated;
		}

		public void UnregisterAssetIndexUpdateHandler()
		{
			Singleton<AssetVersionManager>.Instance.OnIndexUpdated -= OnAssetIndexUpdated;
		}

		private void OnAssetIndexUpdated(string indexName, AssetIndex old, AssetIndex current)
		{
			// Only an update to the "Def" index reloads all defs. Other indexes are ignored.
			if (indexName == "Def")
			{
				DefManager.ReloadAll();
			}
		}

		private void SetLocalNotification()
		{
			// Registers coin-full and construction-complete notifications only for the player's
			// own city outside multiplayer, and only when a user exists.
			if (Session.current.user != null && Session.current.isMyCity && Session.current.isMulti == false)
			{
				ILocalNotification coinFull = new CoinFullNotification(Session.current.user.buildings);
				Singleton<LocalNotificationManager>.Instance.Register(coinFull);

				ILocalNotification buildEnd = new AllBuildingCompleteNotification(Session.current.user.buildings);
				Singleton<LocalNotificationManager>.Instance.Register(buildEnd);
			}
		}

		protected void OnApplicationQuit()
		{
			QuitProcess();
		}

		protected void OnApplicationPause(bool pauseStatus)
		{
			// Pausing saves prefs the same way quitting does. Resuming cancels every scheduled
			// local notification.
			if (pauseStatus)
			{
				QuitProcess();
			}
			else
			{
				Singleton<LocalNotificationManager>.Instance.CancelAll();
			}
		}

		private void QuitProcess()
		{
			if (playerPrefsModel != null)
			{
				playerPrefsModel.Save();
			}
		}

		protected void OnApplicationFocus()
		{
		}

		public void Reboot()
		{
			StartCoroutine(_Reboot());
		}

		private IEnumerator _Reboot()
		{
			rebooting = true;
			// Waits until no API request is in flight, up to 10 seconds, then reloads anyway.
			yield return UnityUtils.WaitUntilOrTimeout(this, () => { return ApiRequester.Instance.isWorking == false; }, 10.0f);
			RebootImmediate();
		}

		public static void RebootImmediate()
		{
			rebooting = true;
			Application.LoadLevel ("main");
		}

		private float m_lastReportedAt;
		private int m_reportCount;

		public void ReportError(string str)
		{
			if (settingModel == null || settingModel.enableReport == false) { return; }
			// Throttled: a report goes out only when more than 5 s have passed since the last one,
			// and 30 at most per run. Because of &&, the count rises only once the time test
			// passes. m_lastReportedAt starts at 0, so errors in the first 5 s after startup are
			// dropped, not queued.
			if (Time.realtimeSinceStartup - m_lastReportedAt > 5 && m_reportCount++ < 30)
			{
				m_lastReportedAt = Time.realtimeSinceStartup;
				//注意：レスポンスが帰ってくる前に次のErrorが送信されることもあり得る実装であるため、レスポンスのコードが数種類あるときはその要件を考慮した上で検討するのを忘れないように
				new SendCrashReport(str).Request((e, t, w) => { });
			}
		}

		private void HandleLog(string logString, string stackTrace, LogType type)
		{
			// Only exceptions are reported. Errors and warnings written to the log are not.
			if (type == LogType.Exception)
			{
				ReportError(string.Format("{0}\n\n{1}", logString, stackTrace));
			}
		}

		public void HandleApplicationError(Error error)
		{
			if (PresidentDebugCommands.ignoreError)
			{
				return;
			}

			// Only this entry point sends a crash report. Websocket, API and action errors go
			// straight to ProcessError.
			ReportError(error.ToString());
			ProcessError(error);
		}

		private void HandleWebsocketError(Error error)
		{
			ProcessError(error);
		}

		public void HandleApiError(Error error)
		{
			ProcessError(error);
		}

		public void HandleApiWarning(Error error)
		{
			ProcessWarning(error);
		}

		private void HandleActionError(Error error)
		{
			ProcessError(error);
		}

		private void HandleIncompatibleAction()
		{
			if (PresidentDebugCommands.ignoreError)
			{
				return;
			}

			MainStates.Base state = (MainStates.Base)SingletonBehaviour<Main>.Instance.GetCurrentState();

			// Shown as an alert, so the state is neither frozen nor rebooted.
			state.ProcessAlert(
			Error.CreateUnknown("使えない", null)
				.AssignCode(ClientErrorCode.HANDLE_INCOMPATIBLE_ACTION)
			);
		}

		private void ProcessError(Error error, Panel.Layer panelLayer = Panel.Layer.FRONTMOST)
		{
			if (PresidentDebugCommands.ignoreError)
			{
				return;
			}

			MainStates.Base state = (MainStates.Base)SingletonBehaviour<Main>.Instance.GetCurrentState();
			// The state receives a callback that reboots, and is frozen right after it shows the
			// error.
			state.ProcessError(error, e => Reboot(), panelLayer);
			state.Freeze();
		}

		private void ProcessWarning(Error error, Panel.Layer panelLayer = Panel.Layer.NORMAL)
		{
			if (PresidentDebugCommands.ignoreError)
			{
				return;
			}

			MainStates.Base state = (MainStates.Base)SingletonBehaviour<Main>.Instance.GetCurrentState();
			// Warnings only raise an alert: no freeze and no reboot.
			state.ProcessAlert(error);
		}

		public void HandleDefDownloadError()
		{
			ProcessError(Error.DefDownloadError);
		}

		public void HandleDefLoadingError(string name, Exception exception)
		{

			// Unsubscribes before handling, so while it stays unsubscribed only the first
			// def-loading failure leads to an error.
			DefManager.OnCatchException -= HandleDefLoadingError;

			ClientError clientError = new ClientError("Def loading error:"+ name + "\n", ErrorType.CRITICAL, false, exception);
			var error = clientError.AssignCode(ClientErrorCode.DEF_LOADING_ERROR);
			ProcessError(error);
		}

		private IEnumerator CalculatePastEvents(Session session)
		{
			// Replays the time between the area's last operation and now. The offline context is
			// disposed before the train and then the restaurant calculators run over the same
			// span.
			var lastOperatedArea = session.areas.Get(session.user);
			var from = lastOperatedArea.operatedAt;
			var to = TimeProvider.time;
			using (var context = new Models.Future.OfflineCalculationContext(from, to))
			{
				yield return context.Forwarding(session);
			}

			var train = new Models.Future.TrainCalculator(from, to);
			yield return train.Forwarding(session);

			var restaurant = new Models.Future.RestaurantCalculator(from, to);
			yield return restaurant.Forwarding(session);
		}

		/// <summary>
		/// Resources are not dispatched here: no session of this login is current yet. The
		/// session's Buildings.Initialize and GridFacade dispatch them.
		/// </summary>
		private void SetGroundInfo(LoginModel model)
		{
			if (model.areaSetting.dontUseGroundInfo)
			{
				model.buildings.SetGroundInfo(new NullGroundInformationProvider(), false);
			}
			else
			{
				// Ground info comes from the def of the area whose hash the self model marks as
				// current.
				var area = model.areas.GetByHash(model.self.currentAreaHash);
				FieldTypeGroundInfomationProvider provider = new FieldTypeGroundInfomationProvider();
				provider.SetUp(area.def, model.areaSetting);
				model.buildings.SetGroundInfo(provider, false);
			}
		}

		public IEnumerator Setup(Action onComplete)
		{

			// 先にプリロードしておく
			SingletonBehaviour<BGManager>.Instance.Preload(currentLoginModel);
			yield return new ForceYield();

			SingletonBehaviour<GridFacade>.Instance.Cleanup();
			yield return new ForceYield();

			var model = currentLoginModel as SingleLoginModel;

			// Insufficients are looked up by the user's area id, and the deck comes from prefs,
			// before the session is derived from the model.
			model.SetInsufficients(playerPrefsModel.GetInsufficients(model.user.areaId));
			model.user.SetDeck(playerPrefsModel.decks);
			AssetPreDownloader.Download(model.self, model.buildings, model.areas.GetByHash(model.self.currentAreaHash));
			yield return new ForceYield();

			SetGroundInfo(model);

			// Pending tutorial instructions apply to one login only, so they are cleared once
			// handed over.
			if (m_nextInstructions != null)
			{
				model.SetInstructions(m_nextInstructions);
				m_nextInstructions = null;
			}

			m_queue.Initialize(model.user, model.missions);

			// Reserved events are emitted before DeriveSession so the session sees their effects.
			foreach (var ev in reservedEvent)
			{
				model.user.Emit(ev.type, ev.param);
			}
			reservedEvent.Clear();

			yield return 0;

			Session session = model.DeriveSession();
			yield return 0;
			yield return CalculatePastEvents(session);

			DebugMain.DebugSetup(session);

			yield return SingletonBehaviour<GridFacade>.Instance.Initialize(session);

			session.executor.OnError += HandleApplicationError;

			GameUI.Instance.Setup(new GameViewModel(session, model.user));

			(TimeProvider.defaultProvider as TimeProvider).timeScale = model.timeScale;

			CheckAchievement(model);

			ResumeSNS();

			RankingReward();

			yield return 0;

			/* ローカルプッシュ.初期化 */
			Singleton<LocalNotificationManager>.Instance.SetSetting(model.setting.enablePush, model.setting.enablePushPvp);
            

			if (onComplete != null)
			{
				onComplete();
			}
            
			// Stored after onComplete. ShowUserSetup later uses this user, area and lock list when
			// visiting another city.
			loginUserModel = model.user;
			loginAreaModel = loginUserModel.area;
			loginLockUIs = model.lockUIs;
		}

		public IEnumerator BetMultiSetup(Action onComplete)
		{
			// 先にプリロードしておく
			SingletonBehaviour<BGManager>.Instance.Preload(currentLoginModel);

			SingletonBehaviour<GridFacade>.Instance.Cleanup();

			var model = currentLoginModel as BetMultiLoginModel;

			m_queue.Initialize(model.user, null);

			SetGroundInfo(model);

			m_queue.Initialize(model.user, model.missions);
			Session session = model.DeriveSession();
			yield return SingletonBehaviour<GridFacade>.Instance.Initialize(session);


			session.executor.OnError += HandleApplicationError;

			GameUI.Instance.Setup(new GameViewModel(session, model.user));


			if (onComplete != null)
			{
				onComplete();
			}
		}

		public IEnumerator MultiSetup(Action onComplete)
		{
			// 先にプリロードしておく
			SingletonBehaviour<BGManager>.Instance.Preload(currentLoginModel);

			SingletonBehaviour<GridFacade>.Instance.Cleanup();

			var model = currentLoginModel as MultiLoginModel;

			AssetPreDownloader.Download(model.self, model.buildings);

			SetGroundInfo(model);



			// Serialized so the model can be restored after the throwaway session below.
			var storedModel = Serializer.Serialize(model);

			var session = model.DeriveSession();
			// A SinglePlayExecutor is pushed onto a first session under the offline lock. That
			// session is then disposed and the model restored from the copy, so GridFacade gets a
			// session derived from the state before that run.
			session.calculator.offlineLock.Lock();
			session.Push(new SinglePlayExecutor(session));
			session.calculator.offlineLock.Unlock();

			model = Serializer.Deserialize<MultiLoginModel>(storedModel);
			session.Dispose();

			// The deserialized model is a new object, so its buildings need ground info again.
			SetGroundInfo(model);

			session = model.DeriveSession();
			m_queue.Initialize(model.user, null);

			yield return SingletonBehaviour<GridFacade>.Instance.Initialize(session);

			session.executor.OnError += HandleApplicationError;
			{
				var multi = session.executor as MultiPlayExecutor;
				if (multi != null)
				{
					multi.OnIncompatibleAction += HandleIncompatibleAction;
				}
			}

			SingletonBehaviour<MultiPlayLogManager>.Instance.SetPastLogs(model.logs);

			GameUI.Instance.Setup(new GameViewModel(session, model.user));
			SingletonBehaviour<EventPanelEffectController>.Instance.Initialize(session);


			loginUserModel = model.user;

			Singleton<LocalNotificationManager>.Instance.Register(model.notification);

			yield return 0;

			if (onComplete != null)
			{
				onComplete();
			}
		}

		public IEnumerator PseudoMultiSetup(Action onComplete)
		{
			// 先にプリロードしておく
			SingletonBehaviour<BGManager>.Instance.Preload(currentLoginModel);

			SingletonBehaviour<GridFacade>.Instance.Cleanup();

			// Uses the session that PseudoMultiPlayStart stored, so that call must come first.
			var session = pseudoSession;

			yield return SingletonBehaviour<GridFacade>.Instance.Initialize(session);
			// Reads Session.current after GridFacade.Initialize, not the user from the pseudo
			// session passed to it.
			m_queue.Initialize(Session.current.user, null);

			GameUI.Instance.Setup(new GameViewModel(session, session.self));
			SingletonBehaviour<EventPanelEffectController>.Instance.Initialize(session);

			yield return 0;

			// Wraps the current default provider in a Unity-driven one that starts from the
			// current time.
			TimeProvider.SetDefaultProvider(new UnityTimeProvider(TimeProvider.time, TimeProvider.defaultProvider));

			if (onComplete != null)
			{
				onComplete();
			}
		}

		public IEnumerator ShowUserSetup(Action onComplete)
		{
			// 先にプリロードしておく
			SingletonBehaviour<BGManager>.Instance.Preload(currentLoginModel);
			yield return 0;

			SingletonBehaviour<GridFacade>.Instance.Cleanup();

			//引きずられるデータが存在するのでこのタイミングで上書き
			var friend = currentLoginModel as FriendLoginModel;
			if (friend != null)
			{
				friend.SetLoginUser(loginUserModel);
			}

			//公式もやらないと他の街のToggleTutorialDialogが過去のものになり表示しない
			var official = currentLoginModel as OfficialCityLoginModel;
			if (official != null)
			{
				official.SetLoginUser(loginUserModel);

			}

			var model = currentLoginModel;
			// Swaps the visited model's area for the logged-in user with the area saved by Setup.
			model.areas.Remove(model.areas.Get(loginUserModel));
			model.areas.Add(loginAreaModel);

			SetGroundInfo(model);

			AssetPreDownloader.Download(model.self, model.buildings);


			var session = model.DeriveSession();
			// Carries over the UI lock list saved at the last single-play login.
			session.lockUIs = loginLockUIs;
			yield return 0;
			m_queue.Initialize(model.user, session.missions);

			yield return SingletonBehaviour<GridFacade>.Instance.Initialize(session);


			{
				var multi = session.executor as MultiPlayExecutor;
				if (multi != null)
				{
					multi.OnIncompatibleAction += HandleIncompatibleAction;
				}
			}

			GameUI.Instance.Setup(new GameViewModel(session, model.user, true));
			yield return 0;

			if (onComplete != null)
			{
				onComplete();
			}
		}

		/// <summary>
		/// マルチプレイ開始
		/// </summary>
		/// <param name="room">Room.</param>
		public void MultiPlayStart(int room, Panel panel)
		{
			StartCoroutine(PlayPvPStartEffect(() =>
			{
				// The multiplayer login state is entered only after the transition effect has
				// finished, or at once if no head building was found.
				this.State().Enter<MainStates.MultiLoginState>(s => s.Setup(room, panel));
			}));
		}

		public void PseudoMultiPlayStart(Session session)
		{
			StartCoroutine(PlayPvPStartEffect(() =>
			{
				pseudoSession = session;

				// After the effect, plays the airplane sound and fades out over the plane.
				// StartingState is entered only once that fade coroutine ends.
				Singleton<SoundManager>.Instance.PlaySE("121_e_move_airplain", -1f);
				UnityUtils.InvokeAfterCoroutine(this, SingletonBehaviour<Fade>.Instance.OutOnPlane(true, new GridLoadingContext()), () =>
				{
					this.State().Enter<MainStates.StartingState>(s => s.Setup(MainStates.StartingState.LoginType.PseudoMulti, false, true));
				});
			}));
		}

		public void SinglePlayStart(Panel panel = null)
		{
			SinglePlayStart(panel, null);
		}

		public void ChangeAreaStart(int nextAreaId, BuildingModel build = null)
		{
			m_nextInstructions = null;
			// The user and self ids differ when another player's city is open.
			if (Session.current.user.id != Session.current.self.id)
			{
				//フレンドの街で開かれている時はConnectionStateから始める。
				Debug.Log("Session.current.cityRegion" + ApiRequester.Instance.cityRegion);
				var requestModel = new UserRelationshipModel(Session.current.self.id, ApiRequester.Instance.cityRegion, nextAreaId);
				SingletonBehaviour<Main>.Instance.State().Enter<MainStates.VisitFriendConnectionState>(s => s.SetUserModel(requestModel, false));
				return;
			}


			this.State().Enter<MainStates.ChangeAreaState>(s => s.Setup(nextAreaId, build, true));
		}

		public void SinglePlayStart(Panel panel, SerializableAsset<Instructions>.Ref nextInstructions)
		{
			// Stored for Setup, which runs through the re-login state.
			m_nextInstructions = nextInstructions;
			this.State().Enter<MainStates.ReLoginState>(s => s.Setup(panel));
		}

		public YieldInstruction WaitForState<T>() where T : State<Main>
		{
			return WaitForState(typeof(T));
		}
		public YieldInstruction WaitForState(Type state)
		{
			return UnityUtils.WaitWhile(this, () =>
			{
				// Compares exact types, so a subclass of the requested state does not end the
				// wait.
				return this.GetCurrentState().GetType() != state;
			});
		}

		/// <summary>
		/// 達成してないアチーブメントがあるか
		/// </summary>
		/// <returns>The achievement.</returns>
		/// <param name="model">Model.</param>
		public void CheckAchievement(SingleLoginModel model)
		{
			// Only runs when there are completed achievements and the player has achievements
			// enabled in prefs. Already-deposited ones are skipped.
			if (model.completeAchievements.IsNullOrEmpty() == false && playerPrefsModel.achievement)
			{
				Native.Instance.authAchievementService();

				foreach (AchievementModel achievement in model.completeAchievements)
				{
					if (achievement.depositCompleted)
					{
						continue;
					}

					Native.Instance.unlockAchievement(achievement);

					// A per-iteration copy, so each handler compares against its own achievement
					// rather than the shared foreach variable.
					AchievementModel tempAchievement = achievement;
					SingletonBehaviour<NativeReceiver>.Instance.OnReceiveAchievementUnlock += (string key) =>
					{
						// Uploads only when the unlocked key matches this achievement, and adds
						// one notice when the upload has no error.
						if (tempAchievement.key == key)
						{
							var achievementUpload = new AchievementUpload(tempAchievement.id);
							achievementUpload.Request((x, y) =>
							{
								if (x.hasError == false)
									model.user.notice += 1;
							});
						}
					};
				}
			}
		}

		private void ResumeSNS()
		{
			if (PlayerPrefs.HasKey("SHARE_SEND"))
			{
				string value = PlayerPrefs.GetString("SHARE_SEND");
				// A pending share with an id is resent, and the flag is cleared only when the
				// response arrives. A pending share without an id is just cleared.
				if (value == "true")
				{
					string id = PlayerPrefs.GetString("SHARE_ID", string.Empty);
					if (!string.IsNullOrEmpty(id))
					{
						HttpManager.I.ShareScreenShot(id, response =>
						{
							Session.current.shareScreenShotModel = response.model;
							Session.current.user.notice += 1;
							PlayerPrefs.SetString("SHARE_SEND", "false");
						});
					}
					else
					{
						PlayerPrefs.SetString("SHARE_SEND", "false");
					}
				}
			}
		}

		private void RankingReward()
		{
			// Asks for ranking rewards only when a ranking button trigger def exists and the user
			// has unlocked that button.
			if (OpenUITriggerDef.Get(GameUIElement.Behaviour.BTN_RANKING) != null
				&& Session.current.user.IsUnlockGUIElement(GameUIElement.Behaviour.BTN_RANKING))
			{
				HttpManager.I.GetStarCoinRankingReward(response =>
				{
					if (response != null)
					{
						// ランキング情報の更新
						Session.current.self.starCoinRank = response.rank;

						// スタコイランキング報酬受け取りダイアログ表示
						if (response.rewards.Count > 0)
						{
							Session.current.user.Emit(UserModel.EventType.STARCOIN_RANKING_REWAD, response);
						}
					}
				});
			}
		}

		private void OnBack()
		{
			(this.GetCurrentState() as MainStates.Base).OnBack();
		}

		private void OnDestroy()
		{
			// Checks hasInstance before touching InputManager.Instance during teardown.
			if (InputManager.hasInstance)
			{
				InputManager.Instance.OnBack -= OnBack;
			}
		}

		public void UpdateLoginUserModel(UserModel userModel)
		{
			loginUserModel = userModel;
		}

		public void CleanupMemory()
		{
			// Forces a managed collection first, then unloads unused Unity assets.
			System.GC.Collect();
			UnityUtils.UnloadUnusedAssets();
		}

		private void OnEnterState()
		{
		}

		public void SoftSleep()
		{
			this.State().Enter<MainStates.SoftSleepState>();
		}

		void Update()
		{
			// Ticks the shared dispatch timer every frame before the error-count check.
			Singleton<SharedDispatchingTimeManager>.Instance.Tick();

			UpdateBootCheck();
		}

		void UpdateBootCheck()
		{
			// No error reboot is triggered while booting.
			if (isBooting) return;

			if (errorCount >= ERROR_REBOOT_COUNT)
			{
				errorCount = 0;
				isErrorReboot = true;
				MainStates.LoginState.ClearDef();
				SingletonBehaviour<Main>.Instance.Reboot();
			}
		}


	}
}
