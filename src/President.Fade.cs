/*
 * Drives a full-screen loading overlay: a sprite whose alpha fades together with tips and loading
 * label, an airplane that slides across for plane transitions, and two progress bars fed from a
 * queue of IProgressable items. Out and OutOnPlane cover the screen and In uncovers it, each
 * returning a coroutine that ends when the alpha fade callback has run. For In after a plane
 * transition, the coroutine also waits for the plane exit. isPlaneValid, set by OutOnPlane and
 * cleared by Out and OutImmediate, makes the next In fly the plane away instead of fading the
 * sprite.
 */
using UnityEngine;
using System.Collections;
using President;
using President.Views;
using President.Grid;
using President.Models;
using System.Collections.Generic;
using System;

namespace President
{
	public class Fade : SingletonBehaviour<Fade>
	{
		#region Fade

		/// <summary>
		/// Seconds taken by each alpha fade in _ValueFromTo.
		/// </summary>
		private const float Duration = 0.5f;
		
		[SerializeField] private tk2dBaseSprite m_sprite;
		[SerializeField] private LoadingRoot m_loading;
		[SerializeField] private TipsRoot m_tips;

		[SerializeField] private tk2dSprite m_airPlane;
		[SerializeField] private GameObject progressRoot;

		[SerializeField] private GameObject progressBarRoot;
		[SerializeField] private GameObject progressBar;
		[SerializeField] private Renderer progressRenderer;

		[SerializeField] private GameObject miniProgressRoot;
		[SerializeField] private GameObject miniProgressBar;
		[SerializeField] private Renderer miniProgressRenderer;
		[SerializeField] private tk2dTextMesh miniProgressPercent;
		[SerializeField] private tk2dTextMesh miniProgressCount;

		[SerializeField] private TextMesh loadingLabel;

		/// <summary>
		/// The active fields point at either the full or the mini bar set, switched by
		/// ActiveProgressBar and ActiveMiniProgressBar; the full set has no percent or count text.
		/// </summary>
		private GameObject activeProgressRoot = null;
		private GameObject activeProgressBar = null;
		private Material activeProgressMaterial = null;
		private tk2dTextMesh activeProgressPercent = null;
		private tk2dTextMesh activeProgressCount = null;
		/// <summary>
		/// Texture offset scrolled on every progress draw so the fill appears to move.
		/// </summary>
		private Vector2 progressOffset = new Vector2(0f, 0f);
		/// <summary>
		/// One-based index shown in the n/m counter, advanced each time the head item reaches 1.
		/// </summary>
		private int currentProgressCount = 0;
		private int allProgressCount = 0;
		/// <summary>
		/// X scale of the bar root captured in Awake; Update treats it as the width at a 16:9
		/// screen.
		/// </summary>
		private float baseProgressX = 1f;

		/// <summary>
		/// Items are shown one after another: the head is read each Update and dequeued once its
		/// value reaches 1.
		/// </summary>
		private Queue<IProgressable> progresses = new Queue<IProgressable>();
		
		private static Logger logger = new Logger ("fade");


		public void SetColor(Color c)
		{
			this.m_sprite.color = c;
		}
		
		#region Airplane

		/// <summary>
		/// Only y and z of this are reused; x is set to plus or minus 12 for the slide.
		/// </summary>
		private Vector3 m_airPlaneDefaultPos = Vector3.zero;
		
		#endregion

		#endregion

		#region Property

		public  LoadingRoot LoadingRoot { get { return m_loading; } }
		public bool isEnabled { get { return camera.enabled; } }
		public bool IsPlaneValid { get { return isPlaneValid; } }
		public bool IsPlaneComplete { get { return isPlaneComplete; } }
		public bool IsActivatedTips { get { return m_tips.gameObject.activeInHierarchy; } }

		#endregion

		#region Attributes

		#region connecting

		public Locker VisibleConnectingLock { get; private set; }
		
		#endregion

		#endregion

		#region Initialize

		private void Awake()
		{
			// Whenever the Locker invokes this callback, the connecting display follows its
			// current isLocked state.
			VisibleConnectingLock = new Locker(() => { SetVisibleConnecting(VisibleConnectingLock.isLocked); });
			m_airPlaneDefaultPos = m_airPlane.transform.localPosition;
			this.baseProgressX = this.progressBarRoot.transform.localScale.x;
		}

		#endregion

		#region Interface

		/// <summary>
		/// Instant counterpart of In: no tween, and plane flags, airplane and tips are left as they
		/// are.
		/// </summary>
		public void InImmediate()
		{
			camera.enabled = false;
			this.m_sprite.gameObject.SetActive (false);
			this.m_loading.Label.gameObject.SetActive (false);
			
			SetAlpha (0.0f);
			HideProgressBar();
			SetString(GameString.GetString(Message.Common_msg.LOADING_CONNECTING));
		}

		public YieldInstruction In()
		{
			camera.enabled = true;
			// After OutOnPlane the plane flies out and isPlaneComplete stays false until
			// OnCompleteAirPlaneRemove; otherwise the sprite and tips cover the screen and no
			// plane wait is needed.
			if (this.isPlaneValid) {
				this.m_sprite.gameObject.SetActive (false);
				this.m_tips.gameObject.SetActive(false);
				this.isPlaneComplete = false;
				
				RemoveAirPlane();

			} else {
				this.m_sprite.gameObject.SetActive (true);
				this.m_tips.gameObject.SetActive(true);
				this.isPlaneComplete = true;
				
				HideProgressBar();
			}
			
			return StartCoroutine (_In ());
		}

		IEnumerator _In ()
		{
			var completed = false;
			In (() => {
				completed = true;
			});

			// Waits for both the alpha fade and, after a plane transition, the plane's exit,
			// checking once per frame.
			while(!completed || !this.isPlaneComplete)
				yield return new WaitForEndOfFrame();

			SetString(GameString.GetString(Message.Common_msg.LOADING_CONNECTING));
			
			OnCompleteFadeIn ();
		}

		/// <summary>
		/// Fades alpha from 1 to 0 over Duration; callback runs after the final alpha is set.
		/// </summary>
		public void In (Action callback)
		{
			camera.enabled = true;
			ValueFromTo (1.0f, 0.0f, callback);
		}
		
		void OnCompleteFadeIn ()
		{
			camera.enabled = false;
			this.m_sprite.gameObject.SetActive (false);
			this.m_loading.Label.gameObject.SetActive (false);
			HideTips();

			GridCamera.Instance.ScreenEffect.SetDepthDefault ();
			GameUI.Instance.ShowSnowEffect(true);
		}

		/// <summary>
		/// Covers at once; with withTips the alpha is forced to 1, without it the alpha is left as
		/// it was.
		/// </summary>
		public void OutImmediate (bool withTips = true)
		{
			camera.enabled = true;
			this.isPlaneValid = false;
			
			this.m_sprite.gameObject.SetActive (true);
			this.m_loading.Label.gameObject.SetActive (true);
			if(withTips) {
				this.m_tips.gameObject.SetActive(true);
				this.m_tips.Viewer.transform.localPosition = new Vector3(0, 50, 100);
				SetAlpha (1.0f);
				ShowTips();
			} else {
				HideTips ();
			}
			
		}
		
		void Out (Action callback)
		{
			camera.enabled = true;

			ValueFromTo (0.0f, 1.0f, callback);
		}

		/// <summary>
		/// Clearing the plane flags makes a following In fade the sprite instead of removing a
		/// plane.
		/// </summary>
		public YieldInstruction Out ()
		{
			camera.enabled = true;
			this.isPlaneValid = false;
			this.isPlaneComplete = true;
			
			m_airPlane.gameObject.SetActive (false);
			progressRoot.SetActive (false);
			this.m_tips.gameObject.SetActive (true);
			this.m_tips.Viewer.transform.localPosition = new Vector3(0, 50, 100);

			this.m_sprite.gameObject.SetActive (true);
			ShowTips();
			
			GridCamera.Instance.ScreenEffect.SetDepthDefault ();
			
			return StartCoroutine(_Out());
		}

		private IEnumerator _Out()
		{
			var completed = false;
			Out (() => {
				completed = true;
				GameUI.Instance.ShowSnowEffect(false);
			});

			while(!completed)
				yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// Starts the plane entry and the fade together; the returned coroutine waits only for the
		/// alpha fade, while isPlaneComplete becomes true in OnCompleteAirPlaneEnter. Input and UI
		/// stay locked and blur forced until OnCompleteAirPlaneRemove, after the next In.
		/// </summary>
		public YieldInstruction OutOnPlane(bool isRight, IProgressable progress)
		{
			this.progresses.Clear();
			this.progresses.Enqueue(progress);

			camera.enabled = true;
			this.isPlaneValid = true;
			
			m_airPlane.gameObject.SetActive (true);
			this.isPlaneComplete = false;
			this.isRightMovePlane = isRight;
			
			this.m_sprite.gameObject.SetActive (false);
			this.m_loading.gameObject.SetActive (false);
			
			ActiveProgressBar ();

			PanelManager.Instance.IsForcedBlur = true;
			GridCamera.Instance.ScreenEffect.SetDepthFront ();
			GameUI.Instance.Lock();
			GridInput.Instance.Lock();

			// The plane starts 12 units to the left facing right, or 12 to the right turned 180
			// degrees about y; OnUpdateAirPlaneEnter then slides x to 0.
			if(this.isRightMovePlane) {
				this.m_airPlane.transform.localRotation = Quaternion.Euler(0,0,0);
				this.m_airPlane.transform.localPosition = new Vector3(-12, this.m_airPlaneDefaultPos.y, this.m_airPlaneDefaultPos.z);
			} else {
				this.m_airPlane.transform.localRotation = Quaternion.Euler(0,180,0);
				this.m_airPlane.transform.localPosition = new Vector3(12, this.m_airPlaneDefaultPos.y, this.m_airPlaneDefaultPos.z);
			}

			this.m_tips.gameObject.SetActive(false);
			// iTween finds the update and complete handlers by these method names, so renaming
			// them breaks the animation.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 1f, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnUpdateAirPlaneEnter", "oncomplete", "OnCompleteAirPlaneEnter"));

			return StartCoroutine(_Out());
		}

		public void SetString (string text) {
			this.loadingLabel.text = text;
		}
		
		/// <summary>
		/// If the mini bar is showing items, a replacement is flagged so the direct Update call
		/// below draws the bar full once; the new item is read from the next frame on.
		/// </summary>
		public void SetProgress(IProgressable progress)
		{
			if(this.activeProgressRoot != null && this.activeProgressRoot == this.miniProgressRoot && this.progresses.Count > 0) {
				this.progressesReplaced = true;
			}

			this.progresses.Clear();
			this.progresses.Enqueue(progress);
			// A zero total makes UpdateProgressBar skip the n/m counter text.
			this.allProgressCount = 0;
			this.ActiveMiniProgressBar();

			// The Unity object test is false for null or destroyed text meshes.
			if(this.activeProgressCount) {
				this.activeProgressCount.gameObject.SetActive(false);
			}

			Update();
		}

		public void SetProgress(IProgressable[] progresses) {
			if(this.activeProgressRoot != null && this.activeProgressRoot == this.miniProgressRoot && this.progresses.Count > 0) {
				this.progressesReplaced = true;
			}

			// The counter starts at 1; for three items it shows 1/3, then 2/3 once the first
			// reaches 1.
			this.currentProgressCount = 1;
			this.allProgressCount = progresses.Length;
			// With an empty array no bar is activated, and the next Update hides any bar still
			// active.
			this.progresses = new Queue<IProgressable>(progresses);
			
			if(progresses.Length > 0) {
				this.ActiveMiniProgressBar();

				if(this.activeProgressCount) {
					// The count text only appears for more than one item.
					this.activeProgressCount.gameObject.SetActive(this.allProgressCount > 1);
				}
				
				Update();
			}
		}

		private void ActiveProgressBar()
		{
			this.miniProgressRoot.SetActive(false);
			this.activeProgressRoot = this.progressRoot;
			this.activeProgressBar = this.progressBar;
			// Renderer.material gives this renderer its own material instance, so texture
			// scrolling changes only this bar.
			this.activeProgressMaterial = this.progressRenderer.material;
			this.activeProgressPercent = null;
			this.activeProgressCount = null;
			this.activeProgressRoot.SetActive(true);
		}

		private void ActiveMiniProgressBar()
		{
			this.progressRoot.SetActive(false);
			this.activeProgressRoot = this.miniProgressRoot;
			this.activeProgressBar = this.miniProgressBar;
			this.activeProgressMaterial = this.miniProgressRenderer.material;
			this.activeProgressPercent = this.miniProgressPercent;
			this.activeProgressCount = this.miniProgressCount;
			this.activeProgressRoot.SetActive(true);
		}

		/// <summary>
		/// A null activeProgressBar stops Update from drawing progress until a bar is activated
		/// again.
		/// </summary>
		private void HideProgressBar()
		{
			if (this.activeProgressRoot != null) {
				this.activeProgressRoot.SetActive(false);
			}

			this.activeProgressBar = null;
		}

		public void HideTips()
		{
			this.m_tips.gameObject.SetActive(false);
		}

		#region Effect

		void OnUpdateAirPlaneEnter(float value)
		{
			// x runs from plus or minus 12 at value 0 to 0 at value 1; at value 0.5 a right-moving
			// plane sits at -6.
			if(this.isRightMovePlane) {
				this.m_airPlane.transform.localPosition = new Vector3((1 - value) * -12, this.m_airPlane.transform.localPosition.y, this.m_airPlane.transform.localPosition.z);
			} else {
				this.m_airPlane.transform.localPosition = new Vector3((1 - value) * 12, this.m_airPlane.transform.localPosition.y, this.m_airPlane.transform.localPosition.z);
			}
		}

		void OnCompleteAirPlaneEnter()
		{
			this.isPlaneComplete = true;
			iTween.StopByName(m_airPlane.gameObject, "AirPlaneFloating");
			// Starts an endless ping-pong bob of 0.2 units over 0.8 s, named so RemoveAirPlane can
			// stop it.
			iTween.MoveAdd(m_airPlane.gameObject, iTween.Hash("name", "AirPlaneFloating", "y", 0.2f, "islocal", true, "time", 0.8f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
		}

		void RemoveAirPlane()
		{
			iTween.StopByName(m_airPlane.gameObject, "AirPlaneFloating");
			// Exit eases in over one second, moving the plane from 0 to 12 units in its facing
			// direction.
			iTween.ValueTo(gameObject, iTween.Hash("name", "AirPlaneFloating", "from", 0f, "to", 1f, "time", 1f, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnUpdateAirPlaneRemove", "oncomplete", "OnCompleteAirPlaneRemove"));
		}

		void OnUpdateAirPlaneRemove(float value)
		{
			if(this.isRightMovePlane) {
				this.m_airPlane.transform.localPosition = new Vector3(value * 12, this.m_airPlane.transform.localPosition.y, this.m_airPlane.transform.localPosition.z);
			} else {
				this.m_airPlane.transform.localPosition = new Vector3(value * -12, this.m_airPlane.transform.localPosition.y, this.m_airPlane.transform.localPosition.z);
			}

		}

		/// <summary>
		/// Ends the plane transition by releasing the locks and forced blur taken in OutOnPlane;
		/// snow returns only when Session.current.isMyCity is false.
		/// </summary>
		void OnCompleteAirPlaneRemove()
		{
			this.isPlaneComplete = true;
			this.m_airPlane.gameObject.SetActive(false);

			this.HideProgressBar();

			PanelManager.Instance.IsForcedBlur = false;

			GridInput.Instance.Unlock();
			GameUI.Instance.Unlock();
			if(!Session.current.isMyCity) {
				GameUI.Instance.ShowSnowEffect(true);
			}
		}
		#endregion

		#region Rendering On/Off (DirectorContainer)

		void ValueFromTo (float from, float to, Action callback)
		{
			StartCoroutine (_ValueFromTo (from, to, callback));
		}

		IEnumerator _ValueFromTo (float from, float to, Action callback)
		{
			// The label shows for both directions; tips are hidden when the cover sprite is
			// inactive, as during a plane transition.
			this.m_loading.Label.gameObject.SetActive (true);

			if(this.m_tips != null && !this.m_sprite.gameObject.activeSelf) {
				this.m_tips.gameObject.SetActive (false);
			}

			// Time.time follows the time scale; 0.25 s into a 0 to 1 fade the alpha is 0.5.
			float startAt = Time.time;

			SetAlpha (from);

			while (Time.time - startAt < Duration)
			{
				SetAlpha (Mathf.Lerp (from, to, (Time.time - startAt) / Duration));
				
				yield return 0;
			}

			// The loop exits before reaching the end value, so it is set exactly here before the
			// callback.
			SetAlpha (to);

			callback ();
		}

		#endregion
		
		#endregion

		#region Tips
		
		void ShowTips ()
		{
			m_tips.Viewer.Set ();
		}

		#endregion

		#region control

		void SetAlpha (float alpha)
		{
			var c = m_sprite.color;
			m_sprite.color = new Color (c.r, c.g, c.b, alpha);
			m_tips.SetAlpha (alpha);
			m_loading.SetAlpha (alpha);
		}
		
		#endregion
		
		#region Connecting
		
		public void SetVisibleConnecting (bool isVisible)
		{
			if (isVisible)
			{
				this.m_loading.gameObject.SetActive (true);
				this.m_loading.Label.gameObject.SetActive (true);
				SingletonBehaviour<ConnectingView>.Instance.Apply(0f);
				
				HideTips();
				SetAlpha (1.0f);
			}
			else
			{
				this.m_loading.gameObject.SetActive (false);
				this.m_loading.Label.gameObject.SetActive (false);
				SingletonBehaviour<ConnectingView>.Instance.Apply(1f);
			}
		}
		
		#endregion

		private bool isPlaneValid = false;

		private bool isPlaneComplete = false;

		private bool isRightMovePlane = false;

		private bool progressesReplaced = false;

		/// <summary>
		/// Runs each frame and is also called from SetProgress so new items draw at once.
		/// </summary>
		void Update ()
		{
			if(this.progressesReplaced) {
				this.progressesReplaced = false;
				if(this.activeProgressBar != null) {
					this.UpdateProgressBar(1);
					return;
				}
			}

			// Only the head item is drawn; once its value reaches 1 it is dequeued and the counter
			// advanced, so the next item appears on the following frame. An empty queue hides the
			// bar.
			if(this.progresses.Count > 0 && this.activeProgressBar != null) {
				IProgressable progress = this.progresses.Peek ();
				this.UpdateProgressBar(progress.value);

				if(progress.value >= 1){
					currentProgressCount ++;
					this.progresses.Dequeue();
				}

			} else if(this.activeProgressBar != null) {
				this.HideProgressBar();
			}

			if(this.progressBarRoot != null) {
				// Scales the bar width by aspect ratio relative to 16:9; at 4:3 the x scale
				// becomes base times 0.75.
				float baseWidth = 16f/9f;
				float nowWidth = Screen.width / (float)Screen.height;
				this.progressBarRoot.transform.localScale = new Vector3(this.baseProgressX * (nowWidth / baseWidth), this.progressBarRoot.transform.localScale.y, this.progressBarRoot.transform.localScale.z);
			} 
		}

		void UpdateProgressBar(float progress)
		{
			// The fill is the bar's x scale, so progress is expected in the range 0 to 1.
			this.activeProgressBar.transform.localScale = new Vector3(progress, 1, 1);

			if(this.activeProgressPercent != null) {
				this.activeProgressPercent.text = Mathf.RoundToInt(progress * 100) + "%" ;
			}

			// Scrolls 2.5 texture widths per second; past 1 the offset drops back to its
			// fractional part, so 1.2 becomes 0.2.
			this.progressOffset.x += Time.deltaTime * 2.5f;

			if(this.progressOffset.x > 1)
				this.progressOffset.x -= Mathf.Floor(this.progressOffset.x);

			// The texture repeats up to 20 times across a full bar, keeping tile size constant as
			// the bar grows; at 0.5 progress it repeats 10 times.
			var maxTextureScale = 20;
			var scaleX = maxTextureScale * progress;
			this.activeProgressMaterial.mainTextureScale = new Vector2(scaleX, 1f);

			this.activeProgressMaterial.mainTextureOffset = this.progressOffset;

			if(this.allProgressCount > 0 && this.activeProgressCount) {
				this.activeProgressCount.text = this.currentProgressCount + "/" + this.allProgressCount;
			}
		}
	}
}
