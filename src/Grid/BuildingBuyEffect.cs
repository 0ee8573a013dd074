/*
 * Runs the short effect shown after a building is bought, then hands control to plotting.
 * Initialize builds the temporary building and places it and the camera, then starts two
 * coroutines: Plot plays the buy animation, and Rotate tweens the grid rotation from 30 to 0 over
 * 1.2 seconds before passing the model, temporary objects and grab state to facade.StartPlot.
 * Meanwhile grab, release and field-select input move the temporary building. Leaving unhooks
 * those handlers and destroys the temporary objects unless the handoff was reached.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using President.Tweening;
using President.Models;

namespace President.Grid
{
	public class BuildingBuyEffect : BuildingManipulator
	{
		public IBuildingStoreItem storeItem { get { return m_store; } }
		protected override void SetupInputMode ()
		{
			SingletonBehaviour<LayerManager>.Instance.InitialEffectMode ();
			gridInput.SetMode (true, true, true, true, true);
			SingletonBehaviour<GUIEventQueue>.Instance.SetFilter (movingPermissionLevel, "default");
			gridInput.OnGrabBuilding += OnGrab;
			gridInput.OnRelease += OnRelease;
			gridInput.OnSelectField += OnSelectField;
		}

		public void Initialize (IBuildingStoreItem store, int level, Action<Vector2, bool, bool> callback)
		{
			Initialize (store.building.levelParam (level));

			// Color providers on the temporary building are switched off for the effect.
			var iFaces = m_temporaryBuilding.GetComponentsInChildren (typeof(IColorProvider)).Cast<IColorProvider> ();
			foreach (var i in iFaces) {
				i.color.enabled = false;
			}
				

			var user = facade.currentUser;
			user.buildings.UpdateResourcesTemporary (user);

			m_store = store;
			m_grabbing = false;
			// The position is clamped so the camera centres on a valid cell; when the auto-focus
			// feature flag is off, the position is then moved to a placeable spot and the camera
			// follows.
			m_model.pos = ClampPosition (m_model.pos);
			gridCamera.MoveToGrid (m_model.pos);
			if (!(bool)facade.features [Models.FeatureType.AUTO_FOCUS_PLACABLE_POSITION]) {
				m_model.pos = GetPlacablePosition ();
				gridCamera.MoveToGrid (m_model.pos);
			}
			Singleton<MobController>.Instance.HideAllMob ();
			m_callback = callback;
			StartCoroutine (Rotate ());
			StartCoroutine (Plot ());
		}
		protected override void LeaveImpl ()
		{
			SingletonBehaviour<GridRotator>.Instance.active = false;

			base.LeaveImpl ();
			gridInput.OnGrabBuilding -= OnGrab;
			gridInput.OnRelease -= OnRelease;
			gridInput.OnSelectField -= OnSelectField;
			SingletonBehaviour<GUIEventQueue>.Instance.RemoveFilter (movingPermissionLevel, "default");
			// finishState is set only by Rotate just before StartPlot takes the temporary objects,
			// so they are destroyed here only when leaving before that handoff.
			if (!finishState) {
				Destroy (m_temporaryBuilding.gameObject);
				Destroy (m_temporaryGround.gameObject);
			}
		}

		public override void Update ()
		{
			base.Update ();

			if (m_grabbing) {
				// With no touch data the building keeps its last place this frame.
				if (gridInput.lastTouches == null || gridInput.lastTouches.Length == 0)
					return;
				var screenTouchPos = gridInput.lastTouches [0].position;
				Vector3 worldPos = gridCamera.ScreenToWorld (screenTouchPos);
				// The offset from OnGrab keeps the building at the distance from the finger it had
				// when grabbed, rather than snapping its origin to the touch.
				worldPos += m_grabOffset;
				m_model.floatPos = GridFacade.WorldToGrid (worldPos);

				// The state refresh and move sound fire only when pos differs from the value last
				// seen, not on every dragging frame.
				if (m_lastPos != m_model.pos) {
					m_lastPos = m_model.pos;
					RequestUpdateState ();
					Singleton<SoundManager>.Instance.PlaySE ("050_e_build_move", -1f, 0f, false);
				}
			}
		}

		IEnumerator Plot ()
		{
			UpdateState ();
			yield return m_temporaryBuilding.animationPlayer.PlayBuyAnimation ();
		}
		IEnumerator Rotate ()
		{
			var rotator = SingletonBehaviour<GridRotator>.Instance;
			rotator.active = true;
			yield return 0;
			yield return this.Tween01 (1.2f, (float x) => {
				rotator.rot = Mathf.Lerp (30, 0, x);
			}, Methods.easeInOutQuad).instruction;
			yield return 0;
			finishState = true;
			facade.StartPlot (m_store, m_callback, m_model, m_temporaryBuilding, m_temporaryGround, m_grabbing, m_grabOffset);
		}

		void OnGrab (Building building, Vector2 screenPos)
		{
			// Grabbing another building still records an offset but leaves m_grabbing false, so
			// Update ignores the drag.
			m_grabbing = building == m_temporaryBuilding;
			RequestUpdateState ();

			Vector3 worldPos = gridCamera.ScreenToWorld (screenPos);
			Vector3 buildingPos = GridFacade.GridToWorld (building.pos);
			m_grabOffset = buildingPos - worldPos;
			m_grabOffset.z = 0;
		}
		void OnRelease ()
		{
			m_grabbing = false;
		}
		void OnSelectField (global::Grid g)
		{
			if (g == null)
				return;
			
			var gridPos = new Vector3 (g.X, g.Y, 0);
			var worldPos = GridFacade.GridToWorld (gridPos);

			gridCamera.MoveTo (worldPos, 0.2f, Methods.linear);
			// The new position comes from the first touch, not from the selected cell g.
			m_model.pos = GridFacade.WorldToGrid (gridCamera.ScreenToWorld (gridInput.lastTouches [0].position));
			RequestUpdateState ();
		}

		IBuildingStoreItem m_store;
		Action<Vector2, bool, bool> m_callback;
		bool m_grabbing;
		Vector2 m_lastPos;
		Vector3 m_grabOffset;

		bool finishState;
	}
}
