/*
 * Runs the opening effect when the grid is entered. Initialize stores a completion callback,
 * schedules OpenGameUI for 6 seconds later and starts Proc. Proc locks the game UI, filters GUI
 * events, sets the grid rotator, fades in after one second and starts the camera and screen
 * effects. It waits for the screen effect to report completion, discards the news studio, clears
 * the fade camera's render target and calls the callback. Leaving early fades in if Proc has not
 * yet done so, unlocks the UI and fires the callback, which TryComplete runs at most once.
 */
using UnityEngine;
using President;
using President.Models;
using President.Models.Defs;
using President.Tweening;
using System;
using System.Linq;
using System.Collections;

namespace President.Grid
{
	public class InitializeEffect : GridManipulator
	{
		/// <summary>
		/// Angle given to GridRotator.rot at the start of Proc when UseRotator is set.
		/// </summary>
		const float StartRot = 45;
		const float EndRot = 0;
		static readonly bool UseRotator = true;

		/// <summary>
		/// True from Proc's GameUI.Lock until OpenGameUI. The lock and the GUI filter are released
		/// once, by whichever of the 6 s timer or LeaveImpl runs first.
		/// </summary>
		bool m_locked = false;
		/// <summary>
		/// Records that Proc has already faded in, so LeaveImpl does not call Fade.In a second
		/// time.
		/// </summary>
		bool m_fadeIn = false;

		System.Action m_onComplete;

		/// <summary>
		/// GUI event filter level set in Proc and removed in OpenGameUI.
		/// </summary>
		static FilterLevel permissionLevel = FilterLevel.LEVEL_3;

		/// <summary>
		/// Set directly by CameraEffect or by OnCompleteSceenEffect at the end of the TV animation;
		/// Proc checks it at the end of every frame.
		/// </summary>
		bool isCompleteScreenEffect = false;
		bool isComplete = false;
		public bool IsComplete { get { return isComplete; } }

		protected override void SetupInputMode ()
		{
			SingletonBehaviour<LayerManager>.Instance.InitialEffectMode ();
			// All five grid input flags are switched off for the duration of the effect.
			gridInput.SetMode(false, false, false, false, false);
		}

		protected override void LeaveImpl ()
		{
			if (SingletonBehaviour<Fade>.Instance.isEnabled) {
				if (!m_fadeIn) {
					SingletonBehaviour<Fade>.Instance.In ();
				}
			}

			if (m_locked) {
				OpenGameUI ();
			}

			TryComplete ();
		}

		public void Initialize (Action onComplete)
		{
			m_onComplete = onComplete;

			// Invoke calls OpenGameUI by name after 6 s, even if the effect is still running; the
			// m_locked check turns a late call into a no-op.
			this.Invoke("OpenGameUI", 6.0f);

			isComplete = false;

			StartCoroutine (Proc());
		}

		IEnumerator Proc ()
		{
			GameUI.Instance.Lock();
			m_locked = true;

			SingletonBehaviour<GUIEventQueue>.Instance.SetFilter(permissionLevel);

			GridRotator rotator = SingletonBehaviour<GridRotator>.Instance;
			if (UseRotator) {
				rotator.active = true;
				rotator.rot = StartRot;
			}

			// One second passes before the fade and the camera effect start.
			yield return new WaitForSeconds(1.0f);

			if (SingletonBehaviour<Fade>.Instance.isEnabled) {
				SingletonBehaviour<Fade>.Instance.In ();
				m_fadeIn = true;
			}

			CameraEffect ();

			while (!isCompleteScreenEffect) {
				yield return new WaitForEndOfFrame();
			}

			// discard newsmovie to prevent streaming another movie
			if (SingletonBehaviour<President.NewsStudio.NewsStudioController>.Instance) {
				SingletonBehaviour<President.NewsStudio.NewsStudioController>.Instance.Discard();
			}

			// Waits one more frame before marking completion.
			yield return 0;

			isComplete = true;
			// A null target texture makes the fade camera render to the screen again.
			SingletonBehaviour<Fade>.Instance.camera.targetTexture = null;

			TryComplete();
		}

		void TryComplete ()
		{
			// The callback is copied and cleared before it is invoked, so a later call from Proc
			// or LeaveImpl finds null and the callback runs once.
			if (m_onComplete != null) {
				Action tmp = m_onComplete;
				m_onComplete = null;
				tmp();
			}
		}

        void CameraEffect()
		{
			UserModel user = SingletonBehaviour<GridFacade>.Instance.currentUser;
			float duration = 3.0f;
			// find current user's head
			var head = user.buildings.GetHead() .FirstOrDefault(x => x.user.IsSameUser(user));

			// The camera targets the world origin when the user has no head building.
			var start = new Vector2 (0, 0);
			// head exists ?
			if (head != null) {
				// get head object
				var head_b = SingletonBehaviour<GridFacade>.Instance.Retrieve(head);
				// Aim 30 units above the head's balloon root. When viewing another user's city
				// that has a surprise object, aim 30 units above that object instead.
				start = head_b.balloonRoot.position + new Vector3 (0, 30);
				if (Session.current.surpriseObject != null) {
					if(Session.current.self.id != Session.current.user.id)
					{
						start = Session.current.surpriseObject.transform.position +new Vector3(0, 30);
					}
				}
			}

			var zoomValue = 230.0f;
			var camera = SingletonBehaviour<GridCamera>.Instance;
			// Pans from 30 units below the target up to it, and zooms from 300 to 230, both over 3
			// s along the facade's curves.
			this.Tween<Vector2>().Value(start + new Vector2(0, -30), start + new Vector2(0, 0))
				.Duration(duration)
				.Curve(facade.initialCameraPositionCurve)
				.OnUpdate(camera.MoveTo)
				.Invoke();
			this.Tween<float>().Value(zoomValue + 70, zoomValue)
				.Duration(duration)
				.Curve(facade.initialCameraZoomCurve)
				.OnUpdate(camera.ZoomTo)
				.Invoke();


			// start screen noise effect
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SetValid(true);
			// Multiplayer sessions, or a valid fade plane, skip the TV animation and mark the
			// screen effect complete at once, so Proc goes on at its next check.
			if(SingletonBehaviour<GridFacade>.Instance.session.isMulti || SingletonBehaviour<Fade>.Instance.IsPlaneValid)
			{
				// directly show rendering texture
				SingletonBehaviour<GridCamera>.Instance.ScreenEffect.MonitorFramePlane.SetActive(false);

				this.isCompleteScreenEffect = true;
			} else {
				// show fake screen effect
				SingletonBehaviour<GridCamera>.Instance.ScreenEffect.MonitorFramePlane.SetActive(true);
				// The first tween drives OnUpdateScreenEffect from 0 to 1 over 3 s and ends in
				// OnCompleteSceenEffect. The second, 0.2 s later, grows the plane over 0.25 s.
				// iTween sends these names as messages, so they must match the method names
				// exactly.
				iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", duration, "onstart", "OnStartScreenEffect", "onupdate", "OnUpdateScreenEffect", "oncomplete", "OnCompleteSceenEffect"));
				iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.25f, "delay", 0.2f, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnUpdateScreenScale"));
				SingletonBehaviour<GridCamera>.Instance.ScreenEffect.TiltShift.MainColor = new Color(1, 1, 1, 0);
			}
        }

		void OnStartScreenEffect()
		{
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.RenderingPlane.renderer.material.shader = Shader.Find ("Custom/ScreenEffect/StartTVNoise");
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.IsStretchDisplay = false;
			// The plane starts at zero scale, and OnUpdateScreenScale grows it.
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.RenderingPlane.transform.localScale = Vector3.zero;
		}

		void OnUpdateScreenEffect(float value)
		{
			GameObject plane = SingletonBehaviour<GridCamera>.Instance.ScreenEffect.RenderingPlane;
			// The factors finish at different points. The add colour is done at value 0.25 and the
			// noise at 0.5, while tilt-shift alpha is Clamp01(value×4−1), which is 0 up to 0.25
			// and 1 from 0.5.
			Color c = Color.Lerp(new Color(1, 1, 1, 0), new Color(0, 0, 0, 0), Mathf.Clamp01(value * 4));
			plane.renderer.material.SetColor("_AddColor", c);
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SetNoisePower(Mathf.Lerp(0.15f, 0, Mathf.Min(1, value*2)));
			plane.renderer.material.SetFloat("_NoiseWaveSize", Mathf.Lerp(40, 0.5f, Mathf.Min(1, value*2)));
			plane.renderer.material.SetFloat("_NoiseSpeed", Mathf.Lerp(0.15f, 0, Mathf.Min(1, value*2)));

			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.TiltShift.MainColor = Color.Lerp(new Color(1,1,1,0), new Color(1,1,1,1), Mathf.Clamp01(value * 4-1));

			var monitorPlane = SingletonBehaviour<GridCamera>.Instance.ScreenEffect.MonitorFramePlane;
			var initialPlaneScale = SingletonBehaviour<GridCamera>.Instance.ScreenEffect.GetPlaneScale();
			// The monitor frame grows to 0.5 above its initial scale while its alpha falls from
			// 0.5 to 0.
			monitorPlane.transform.localScale = new Vector3(initialPlaneScale.x + value*0.5f, initialPlaneScale.y + value*0.5f, 1);
			monitorPlane.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f*(1f-value)));
		}

		void OnCompleteSceenEffect()
		{
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.RenderingPlane.renderer.material.shader = Shader.Find ("Custom/ScreenEffect/CapturedRendering");
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.MonitorFramePlane.SetActive (false);
			SingletonBehaviour<GridCamera>.Instance.ScreenEffect.IsStretchDisplay = true;
			this.isCompleteScreenEffect = true;
		}

		void OnUpdateScreenScale(float value)
		{
			var trans = SingletonBehaviour<GridCamera>.Instance.ScreenEffect.RenderingPlane.transform;
			var orig = trans.localScale;
			var scale = SingletonBehaviour<GridCamera>.Instance.ScreenEffect.GetPlaneScale(); 
			// Width grows twice as fast as height; at value 0.5 the plane is full width and half
			// height.
			var sx = Mathf.Lerp(0, scale.x, Mathf.Min(1, value*2));
			var sy = Mathf.Lerp(0, scale.y, Mathf.Min(1, value));
			trans.localScale = new Vector3(sx, sy, orig.z);
		}

		void OpenGameUI ()
		{
			// A second call, from the timer or from LeaveImpl, finds m_locked false and does
			// nothing.
			if (m_locked) {
				m_locked = false;

				SingletonBehaviour<GUIEventQueue>.Instance.RemoveFilter(permissionLevel);

				GameUI.Instance.Unlock();
			}
		}
	}
}
