namespace President.Grid {

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.App;
using MainStates = President.App.MainStates;
using FeatureType = President.Models.FeatureType;
using Features = President.Models.Features;
using Session = President.Models.Session;

/// <summary>
/// グリッドインプット.
/// </summary>
public class GridInput : SingletonBehaviour<GridInput>, IFramerateRequester, ILockable {
	/// <summary>
	/// ステータス.
	/// </summary>
	public enum Status {
		/// <summary>
		/// Only one state is active at a time. Update continues a state while the expected number
		/// of fingers stays down and ends it otherwise.
		/// </summary>
		NONE, BALLOON, HOLDING, SCROLLING, ZOOMING, MOVING, TAP, HOLDING_ATTACKER, EVENT_MOB,
	}

	/// <summary>
	/// ロガー.
	/// </summary>
	static Logger logger = new Logger("president.grid.grid_input");

	/// <summary>
	/// The on select field.
	/// </summary>
	public event System.Action<global::Grid> OnSelectField = x => {};

	/// <summary>
	/// The on tap.
	/// </summary>
	public event System.Action<Vector2, Building> OnTap = (x, y) => {};			// OnSelect module

	/// <summary>
	/// The on hold building.
	/// </summary>
	public event System.Action<Building, float> OnHoldBuilding = (x, y) => {};		// OnSelect module

	/// <summary>
	/// The on select building.
	/// </summary>
	public event System.Action<Building> OnSelectBuilding = x => {};			// OnSelect module

	/// <summary>
	/// The on grab building.
	/// </summary>
	public event System.Action<Building, Vector2> OnGrabBuilding = (x, y) => {};	// OnMove module

	/// <summary>
	/// The on ballon move process.
	/// </summary>
	public event System.Action<Building> OnBallonMoveProcess = x => {};		// OnBalloon module

	/// <summary>
	/// The on select range.
	/// </summary>
	public event System.Action<FieldRange, Vector2> OnSelectRange = (x, y) => {};

	/// <summary>
	/// The on process object.
	/// </summary>
	public event System.Action OnProcessObject = () => {};						// OnBalloon/OnEvent module

	/// <summary>
	/// The on release.
	/// </summary>
	public event System.Action OnRelease = () => {};							// OnMove module

	/// <summary>
	/// The on move.
	/// </summary>
	public event System.Action<Vector2> OnMove = x => {};						// OnMove module

	/// <summary>
	/// The on process scroll.
	/// </summary>
	public event System.Action<Vector2, float> OnProcessScroll = (p, t) => {};		// OnScroll module
	/// <summary>
	/// Both attacker events carry grid coordinates from GridFacade.WorldToGrid. They are not
	/// rounded to whole cells.
	/// </summary>
	public event System.Action<Vector2> OnMoveHoldAttacker = x => {};
	public event System.Action<Vector2> OnReleaseAttacker = x => {};

	#region IFramerateRequester members

	/// <summary>
	/// Gets the rate.
	/// </summary>
	/// <returns>The rate.</returns>
	FramerateController.State IFramerateRequester.GetRate() {
		// Any finger on the screen asks for the input framerate; with no touches the controller
		// may sleep.
		if (InputManager.touches.Length > 0) {
			return FramerateController.State.HANDLING_USER_INPUT;
		}
		return FramerateController.State.SLEEP;
	}
	
	#endregion

	/// <summary>
	/// The m tap threshould.
	/// </summary>
	[SerializeField]
	float m_tapThreshould = 0.001f;

	/// <summary>
	/// The m tap radius.
	/// </summary>
	[SerializeField]
	float m_tapRadius = 10.0f;

	/// <summary>
	/// The m unselect threshold.
	/// </summary>
	float m_unselectThreshold = 0.2f;

	/// <summary>
	/// The m hold time threshold.
	/// </summary>
	[SerializeField]
	float m_holdTimeThreshold = 0.3f; //Sec

	/// <summary>
	/// The hold time threshold.
	/// </summary>
	/// <value>The hold time threshold.</value>
	public float holdTimeThreshold {
		get { return m_holdTimeThreshold; }
		set { m_holdTimeThreshold = value; }
	}
	#region HoldingProperties
	/// <summary>
	/// The m hold start time.
	/// </summary>
	float m_holdStartTime;
	/// <summary>
	/// The m hold start frame.
	/// </summary>
	int m_holdStartFrame;
	/// <summary>
	/// The m last hold value.
	/// </summary>
	float m_lastHoldValue;
	/// <summary>
	/// The m hold frame count.
	/// </summary>
	[SerializeField]
	int m_holdFrameCount = 5;

	/// <summary>
	/// The hold frame count.
	/// </summary>
	/// <value>The hold frame count.</value>
	public int holdFrameCount {
		get { return m_holdFrameCount; }
		set { m_holdFrameCount = value; }
	}
	#endregion

	/// <summary>
	/// The m touch move speed.
	/// </summary>
	[SerializeField]
	float m_touchMoveSpeed = 110.0f; // px/sec

	/// <summary>
	/// The m touch move curve.
	/// </summary>
	[SerializeField]
	AnimationCurve m_touchMoveCurve;

	/// <summary>
	/// The m state.
	/// </summary>
	[SerializeField]
	Status m_state = Status.NONE;

	/// <summary>
	/// Gets the state.
	/// </summary>
	/// <value>The state.</value>
	public Status state { get { return m_state; } }

	/// <summary>
	/// The m last position.
	/// </summary>
	Vector2	m_lastPosition;
	/// <summary>
	/// Gets the last position.
	/// </summary>
	/// <value>The last position.</value>
	public Vector2 lastPosition { get { return m_lastPosition; } }


	/// <summary>
	/// The m total scroll.
	/// </summary>
	float m_totalScroll = 0;
	/// <summary>
	/// The m total scroll after select.
	/// </summary>
	float m_totalScrollAfterSelect = 0;

	/// <summary>
	/// The m last position1.
	/// </summary>
	Vector2	m_lastPosition1;
	/// <summary>
	/// The m last position2.
	/// </summary>
	Vector2	m_lastPosition2;
	/// <summary>
	/// Screen positions of the two pinch fingers. ProcessZoom converts them with the current
	/// camera, so the old and new finger spread are measured under the same mapping.
	/// </summary>
	Vector2	m_lastScreenPosition1;
	Vector2	m_lastScreenPosition2;

	#region ModeSettings
	/// <summary>
	/// Gets a value indicating whether this <see cref="President.Grid.GridInput"/> enable balloon.
	/// </summary>
	/// <value><c>true</c> if enable balloon; otherwise, <c>false</c>.</value>
	public bool enableBalloon { get; private set; }
	/// <summary>
	/// Gets a value indicating whether this <see cref="President.Grid.GridInput"/> enable select.
	/// </summary>
	/// <value><c>true</c> if enable select; otherwise, <c>false</c>.</value>
	public bool enableSelect { get; private set; }
	/// <summary>
	/// Gets a value indicating whether this <see cref="President.Grid.GridInput"/> enable scroll.
	/// </summary>
	/// <value><c>true</c> if enable scroll; otherwise, <c>false</c>.</value>
	public bool enableScroll { get; private set; }
	/// <summary>
	/// Gets a value indicating whether this <see cref="President.Grid.GridInput"/> enable zoom.
	/// </summary>
	/// <value><c>true</c> if enable zoom; otherwise, <c>false</c>.</value>
	public bool enableZoom { get; private set; }
	/// <summary>
	/// Gets a value indicating whether this <see cref="President.Grid.GridInput"/> enable move.
	/// </summary>
	/// <value><c>true</c> if enable move; otherwise, <c>false</c>.</value>
	public bool enableMove { get; private set; }
	#endregion
	#region Selection
	/// <summary>
	/// Gets the selected building.
	/// </summary>
	/// <value>The selected building.</value>
	public Building selectedBuilding { get; private set; }
	/// <summary>
	/// Gets the last building of the selected.
	/// </summary>
	/// <value>The last selected building.</value>
	public Building lastSelectedBuilding { get; private set; }
	/// <summary>
	/// Gets or sets the holding building.
	/// </summary>
	/// <value>The holding building.</value>
	public Building holdingBuilding { get; set; }
	/// <summary>
	/// Gets the selected object.
	/// </summary>
	/// <value>The selected object.</value>
	public object selectedObject { get; private set; }
	/// <summary>
	/// Gets the selected field.
	/// </summary>
	/// <value>The selected field.</value>
	public global::Grid selectedField { get; private set; }
	/// <summary>
	/// Gets or sets the move target.
	/// </summary>
	/// <value>The move target.</value>
	public Building moveTarget { get; set; }
	/// <summary>
	/// Gets or sets the move range.
	/// </summary>
	/// <value>The move range.</value>
	public FieldRange moveRange { get; set; }
	#endregion

	/// <summary>
	/// The m locker.
	/// </summary>
	Locker m_locker = new Locker ().SetLabel ("GridInput");
	/// <summary>
	/// Gets the locker.
	/// </summary>
	/// <value>The locker.</value>
	Locker ILockable.locker {
		get { return locker; }
	}
	/// <summary>
	/// Gets or sets the locker.
	/// </summary>
	/// <value>The locker.</value>
	public Locker locker {
		get { return m_locker; }
		set { m_locker = value; }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="President.Grid.GridInput"/> is selected.
	/// </summary>
	/// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
	public bool selected { get {
			return selectedBuilding != null || selectedField != null;
		} }
	/// <summary>
	/// Gets the last touches.
	/// </summary>
	/// <value>The last touches.</value>
	public President.Touch[] lastTouches { get; private set; }

	/// <summary>
	/// Gets the last touch world.
	/// </summary>
	/// <value>The last touch world.</value>
	public Vector3 lastTouchWorld {
		get; private set;
	}

	/// <summary>
	/// Refreshed only on frames with at least one touch. On other frames they keep the previous
	/// hits. m_hits holds exact ray hits and m_sphereHits holds the wider sphere-cast hits.
	/// </summary>
	RaycastHit[] m_hits;
	RaycastHit[] m_sphereHits;

	GridCamera gridCamera;

	public President.Tweening.TweeningContext<float> tween;

	void Awake ()
	{
		gridCamera = GetComponent<GridCamera> ();
	}
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	protected void Start ()
	{
		SingletonBehaviour<FramerateController>.Instance.Register(this);
	}

	/// <summary>
	/// Sets the mode.
	/// </summary>
	/// <param name="balloon">If set to <c>true</c> balloon.</param>
	/// <param name="selection">If set to <c>true</c> selection.</param>
	/// <param name="scroll">If set to <c>true</c> scroll.</param>
	/// <param name="zoom">If set to <c>true</c> zoom.</param>
	/// <param name="move">If set to <c>true</c> move.</param>
	public void SetMode (bool balloon, bool selection, bool scroll, bool zoom, bool move)
	{
		enableBalloon = balloon;
		enableSelect = selection;
		enableScroll = scroll;
		enableZoom = zoom;
		enableMove = move;
	}

	/// <summary>
	/// Touchs the move.
	/// </summary>
	/// <param name="moveContinue">If set to <c>true</c> move continue.</param>
	/// <param name="largeMargin">If set to <c>true</c> large margin.</param>
	void TouchMove (bool moveContinue, bool largeMargin) {
		
		// Edge scrolling: pans the camera while the touch, or the dragged moveTarget, sits inside
		// a screen margin. Unity screen y starts at the bottom, so m1x1 is the bottom margin and
		// m1x2 the top one.
		Vector2 t = gridCamera.WorldToScreen(lastTouchWorld);
		
		float m0, m1x1, m1x2;
		if (largeMargin) {
			m0 = Screen.width / 5f;
			m1x1 = Screen.height / 3f;
			m1x2 = Screen.height / 5f;
		}
		else {
			m0 = Screen.width / 7f;
			m1x1 = Screen.height / 5f;
			m1x2 = Screen.height / 6f;
		}

		Vector2 r = Vector2.zero;
		// r runs from -1 at the left or bottom edge up to 0 at the inner border of the margin, and
		// from 0 to 1 on the right or top. Example: width 1080, small margins, so m0 ≈ 154.3; a
		// touch at x = 77 gives r.x ≈ -0.5.
		if (t.x < m0) {
			r.x = (t.x - m0) / m0;
		}
		else if (t.x > Screen.width - m0) {
			r.x = (t.x - Screen.width + m0) / m0;
		}

		if (t.y < m1x1) {
			r.y = (t.y - m1x1) / m1x1;
		}
		else if (t.y > Screen.height - m1x2) {
			r.y = (t.y - Screen.height + m1x2) / m1x2;
		}



		Vector2 m = Vector2.zero;

		// m is the same push measured at the moveTarget's screen position, so a building dragged
		// toward the edge can scroll the view.
		if (moveTarget != null) {
			var mp = gridCamera.WorldToScreen(GridFacade.GridToWorld(moveTarget.pos));

			if (mp.x < m0) {
				m.x = (mp.x - m0) / m0;
			}
			else if (mp.x > Screen.width - m0) {
				m.x = (mp.x - Screen.width + m0) / m0;
			}
			
			if (mp.y < m1x1) {
				m.y = (mp.y - m1x1) / m1x1;
			}
			else if (mp.y > Screen.height - m1x2) {
				m.y = (mp.y - Screen.height + m1x2) / m1x2;
			}
		}


		

		Vector2 d = Vector2.zero;
		// If the touch and the target push opposite ways on an axis, that axis does not move. The
		// target's push is used only on an axis where the touch has none, and only while the touch
		// pushes on the other axis. A target alone, with the touch outside every margin, never
		// scrolls.
		if ((r.x > 0 && m.x < 0) || (r.x < 0 && m.x > 0)) {
			d.x = 0;
		}
		else if (r.x == 0 && r != Vector2.zero) {
			d.x = m.x;
		}
		else {
			d.x = r.x;
		}

		if ((r.y > 0 && m.y < 0) || (r.y < 0 && m.y > 0)) {
			d.y = 0;
		}
		else if (r.y == 0 && r != Vector2.zero) {
			d.y = m.y;
		}
		else {
			d.y = r.y;
		}

		if (d != Vector2.zero) {

			// The curve reshapes the magnitude and the sign keeps the direction. Scaling by
			// deltaTime makes the speed independent of framerate: a curve value of 1 at 60 fps
			// moves 110 × 0.0167 ≈ 1.8 units per frame.
			d.x = Mathf.Sign (d.x) * m_touchMoveCurve.Evaluate (Mathf.Abs (d.x));
			d.y = Mathf.Sign (d.y) * m_touchMoveCurve.Evaluate (Mathf.Abs (d.y));
			float t2 = Time.deltaTime * m_touchMoveSpeed;

			gridCamera.MoveDirection (d * t2);
		}

	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update ()
	{
		// With GRID_INPUT off, the state is frozen as it is, and no touch is read.
		if (!SingletonBehaviour<GridFacade>.Instance.features[FeatureType.GRID_INPUT].isAvailable) {
			return;
		}

		if (PanelBase.isUiClicked && selected) {
			Unselect();
		}

		// A lock or a UI interaction cancels every gesture except an attacker hold, so aiming
		// survives panels opening mid-drag.
		if (locker.isLocked || PanelBase.isUiProcessed) {
			if (m_state != Status.HOLDING_ATTACKER) {
				if (!PanelBase.isMobMessageButton) {
					Singleton<MobController>.Instance.CloseMobMessage ();
				}
				StopAll ();
				return;
			}
		}

		var touches = InputManager.touches;

		if (touches.Length > 0) {
			lastTouches = touches;
			lastTouchWorld = gridCamera.ScreenToWorld(touches [0].position);
			if (!PanelBase.isMobMessageButton) {
				Singleton<MobController>.Instance.CloseMobMessage ();
			}
		}

		if (touches.Length > 0) {
			// The raycasts must be refreshed before the dispatch below, because every Retrieve
			// call reads these cached hits.
			ResetRaycstHits (touches [0].position);
		}

		if (m_state == Status.BALLOON || m_state == Status.EVENT_MOB) {
			if (touches.Length == 1) {
				ProcessCollection ();
			}
			else {
				StopAll ();
			}
		}
		else if (m_state == Status.ZOOMING) {
			if (touches.Length == 2) {
				ProcessZoom ();
			}
			else {
				StopZoom ();
			}
		}
		else if (m_state == Status.HOLDING) {
			if (touches.Length == 1) {
				var t = touches [0];

				if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) {
					ProcessHold ();
				}
				else {
					StopHold ();
				}
			}
			else if (touches.Length == 2) {
				// A second finger drops the hold and returns to NONE. On the next frame NONE sees
				// two touches and starts zooming.
				UnholdBuilding ();
				m_totalScroll = 0f;
				m_state = Status.NONE;
			}
			else {
				StopHold ();
			}
		}
		else if (m_state == Status.SCROLLING) {
			if (touches.Length == 1) {
				ProcessScroll ();
			}
			else if (touches.Length == 2 && enableZoom) {
				// Scroll turns into a pinch only when zoom is enabled; otherwise a second finger
				// ends the scroll.
				StartZoom ();
			}
			else {
				StopScroll ();
			}
		}
		else if (m_state == Status.MOVING) {
			if (touches.Length == 1) {
				ProcessMove ();
			}
			else {
				StopMove ();
			}
		}
		else if (m_state == Status.TAP) {
			if (touches.Length == 1) {
				ProcessTap ();
			}
			else {
				StopTap ();
			}
		}
		else if (m_state == Status.HOLDING_ATTACKER) {
			if (touches.Length == 1) {
				ProcessHoldAttacker ();
			}
			else {
				ReleaseAttacker ();
			}

		}
		else if (m_state == Status.NONE) {

			if (touches.Length == 1) {

				// Without COLLECT_INPUT, every single touch becomes a hold. Balloons, drags and
				// ranges are skipped.
				if (!SingletonBehaviour<GridFacade>.Instance.features[FeatureType.COLLECT_INPUT].isAvailable) {
					StartHold ();
					return;
				}

				// Checks run in priority order: coin or item icons, then other balloon buttons,
				// the move target, a free field range, building balloons, and finally a plain
				// hold.
				if (enableBalloon) {
					//When touch ballon,
					//Tapped object is only ballon.
					//So the GridInput try to find tapped ballon.
					var buttons = Retrieve<Button> (null, true).ToList ();

					// Wild is coin or item image icon (button).
					{
						Button wild = buttons.FirstOrDefault (b => b.gameObject.name == "CoinIcon" || b.gameObject.name == "ItemIcon");
						if (wild != null) {
							Unselect ();
							StartBalloon (wild);
							return;
						}
					}

					// Get topbutton or first button.
					Button button = buttons.FirstOrDefault (b => b.gameObject.name == "TopButton") ?? buttons.FirstOrDefault ();

                    // UFOはチュートリアルが必要だからやっぱ一部ダメというか・・・
					if (button) {
						var mob = Retrieve<Mob> (null, true).FirstOrDefault ();

						// Unity names instantiated prefabs with a "(Clone)" suffix. Matryoshka and
						// UFO mobs go through a normal tap instead of the sweeping event-mob
						// collection.
						if (mob != null && button.transform.parent.name == "MobEvent(Clone)" && !mob.def.isMatryoshka && mob.def.type != Models.Defs.MobType.UFO) {
							Unselect ();
							StartEventMob (button);
							return;
						}

						StartTap (button);
						return;
					}
				}

				// Only the current moveTarget can be dragged. If it is hit while DRAG_BUILDING is
				// off, the touch is swallowed and nothing starts.
				if (enableMove && moveTarget) {
					Building building = Retrieve<Building> (moveTarget, false).FirstOrDefault (b => b.isTouchable);

					if (building) {
						if (SingletonBehaviour<GridFacade>.Instance.features [FeatureType.DRAG_BUILDING].isAvailable) {
							StartMove (building);
						}
						return;
					}
				}

				FieldRange range = Retrieve<FieldRange> (null, false).FirstOrDefault ();

				// A range that belongs to a placed building is ignored here, so the touch falls
				// through to the building checks.
				if (range != null) {
					//In building range check.
					Building building = SingletonBehaviour<GridFacade>.Instance.buildings.FirstOrDefault (x => x.model == range.model);
					if (!building) {
						StartRange (range, touches [0].position);
						return;
					}
				}

				if (enableBalloon) {
					Building building = Retrieve<Building> (null, false).FirstOrDefault (b => b.isTouchable);

					if (building && building.buildingModel != null) {

						//Perform rescue
						//For UFO to tap during Panic !
						Visitor v = Models.Session.current.myVisitor;
						if(v != null){
							if(building.buildingModel.hasHappening){
								v.RescuePanic(building.buildingModel);
							}
							else{
								//Move Prez
								if(v.targetBuildingModel == null || v.targetBuildingModel.buildingId != building.buildingModel.buildingId){
									Models.SocialMoveVisitorActionExtensions.MoveVisitorTo(Models.Session.current.user, Models.Session.current.user.id, building.buildingModel);
								}
							}
						}

						if (building.buildingModel == null) {
							
							if (!(building.model is TemporaryBuildingModel) || !((building.model as TemporaryBuildingModel)).canInput) {
								return;
							}
						}
						else {
							// Touching a locked building clears the selection and consumes the
							// touch.
							if (building.buildingModel.IsLocked ()) {
                                Unselect();
								return;
							}

							if (building.hasProductBalloon) {
								var collectableItems = building.buildingModel.GetCollectableItems ();
								// If the collected items would not fit, the balloon is not
								// collected and the touch becomes a normal hold.
								if (Session.current.user.items.Addable (collectableItems)) {
									Unselect ();
									StartBalloon (building.GetBalloon ());
								}
								else {
									StartHold ();
								}
								return;
							}
							else if (building.hasBalloon) {
								StartTap (building.GetBalloon ());
								return;
							}

						}
					}
				}
				
				StartHold ();
			}
			else if (touches.Length == 2) {
				if (enableZoom) {
					StartZoom ();
				}
			}

		}
	}

	/// <summary>
	/// Resets the raycst hits.
	/// </summary>
	void ResetRaycstHits (Vector3 pos) {
		Vector2 View = new Vector2(pos.x / Screen.width, pos.y / Screen.height);
		// The screen position is converted to viewport coordinates because ViewportPointToRay
		// expects 0..1. The sphere cast with m_tapRadius is the forgiving "expand" set used for
		// buttons and mobs.
		m_hits = Physics.RaycastAll(gridCamera.camera.ViewportPointToRay(View), Mathf.Infinity, (int)SingletonBehaviour<LayerManager>.Instance.mask);
		m_sphereHits = Physics.SphereCastAll(gridCamera.camera.ViewportPointToRay(View), m_tapRadius, Mathf.Infinity, (int)SingletonBehaviour<LayerManager>.Instance.mask);
		System.Array.Sort(m_hits, (x,y) => x.distance.CompareTo(y.distance));	//ソートしてるのは、近い物を優先して持ってくるため
		System.Array.Sort(m_sphereHits, (x,y) => x.distance.CompareTo(y.distance));	
	}

	/// <summary>
	/// Retrieve the specified target and expand.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="expand">If set to <c>true</c> expand.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	IEnumerable<T> Retrieve <T> (T target, bool expand) where T : Component {

		// This is lazy: the hits are read at enumeration time. The same component can be yielded
		// more than once when several of its colliders were hit. Results come nearest first.
		RaycastHit[] hits = expand ? m_sphereHits : m_hits;

		foreach (var hit in hits) {
			
			T t = hit.collider.gameObject.GetComponentInParent<T> ();
			if (t == null) {
				continue;
			}

			if (target != null) {
				if (t != target) {
					continue;
				}
			}

			Building building = hit.collider.gameObject.GetComponentInParent<Building>();

			// Any hit under a Building that has an active ICollisionIgnorer is dropped, whatever T
			// is, so buttons on such a building are skipped too.
			if (building != null) {
				bool ignore = building.GetComponents (typeof (ICollisionIgnorer)).Cast<ICollisionIgnorer> ()
					.Any (x => x.shouldIgnore);
				if (ignore) {
					continue;
				}
			}

			yield return t;
		}
	}

	/// <summary>
	/// Retrieves the objects.
	/// </summary>
	/// <returns>The objects.</returns>
	/// <param name="expand">If set to <c>true</c> expand.</param>
	IEnumerable<ITapHandler> RetrieveObjects (bool expand) {

		// One hit can yield a Mob, a Visitor and a Building in that order. The ignore check
		// applies only to the building.
		RaycastHit[] hits = expand ? m_sphereHits : m_hits;
		
		foreach (var hit in hits) {
			
			Mob mob = hit.collider.gameObject.GetComponentInParent<Mob>();
			if (mob != null) {
				yield return mob;
			}

			Visitor visitor = hit.collider.gameObject.GetComponentInParent<Visitor>();
			if (visitor != null) {
				yield return visitor;
			}

			Building building = hit.collider.gameObject.GetComponentInParent<Building>();
			
			if (building != null) {
				bool ignore = building.GetComponents (typeof (ICollisionIgnorer)).Cast<ICollisionIgnorer> ()
					.Any (x => x.shouldIgnore);
				if (ignore) {
					continue;
				}
				yield return building;
				continue;
			}

		}
	}

	/// <summary>
	/// Toes the world.
	/// </summary>
	/// <returns>The world.</returns>
	/// <param name="pos">Position.</param>
	Vector2	ToWorld (Vector2 pos)
	{
		return gridCamera.ScreenToWorld (pos);
	}


	/// <summary>
	/// Toes the viewport distance.
	/// </summary>
	/// <returns>The viewport distance.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="pos2">Position2.</param>
	float ToViewportDistance (Vector2 pos, Vector2 pos2)
	{
		// Each axis is normalised separately, so a full-screen diagonal is about 1.41. Example: on
		// a 1080-wide screen 1 px ≈ 0.00093, which is still below the 0.001 tap threshold. About 2
		// px turns a tap into a drag.
		Vector2 v1 = new Vector2 (pos.x / Screen.width, pos.y / Screen.height);
		Vector2 v2 = new Vector2 (pos2.x / Screen.width, pos2.y / Screen.height);

		return (v1 - v2).magnitude;
	}

	/// <summary>
	/// Starts the balloon.
	/// </summary>
	/// <param name="button">Button.</param>
	void StartBalloon (Button button)
	{
		m_state = Status.BALLOON;
		// Listeners hear OnProcessObject before the button's click runs.
		if (OnProcessObject != null) {
			OnProcessObject ();
		}
		if (button) {
			button.OnClick (gameObject);
		}
	}

	/// <summary>
	/// Starts the event mob.
	/// </summary>
	/// <param name="button">Button.</param>
	void StartEventMob (Button button)
	{
		m_state = Status.EVENT_MOB;
		if (OnProcessObject != null) {
			OnProcessObject ();
		}
		if (button) {
			button.OnClick (gameObject);
		}
	}

	/// <summary>
	/// Processes the collection.
	/// </summary>
	void ProcessCollection () {

		// While the finger stays down, sliding over other icons, event mobs or product balloons
		// collects each one in turn. bd may be null and is still passed on.
		Button ot = Retrieve<Button>(null, true).FirstOrDefault();
		Building bd = Retrieve<Building>(null, false).FirstOrDefault();

		if (ot && (ot.gameObject.name == "CoinIcon" || ot.gameObject.name == "ItemIcon")) {
			if (OnBallonMoveProcess != null) {
				OnBallonMoveProcess (bd);
			}
			if (OnProcessObject != null) {
				OnProcessObject ();
			}
			ot.OnClick (gameObject);
		}
		else if (ot && ot.transform.parent.name == "MobEvent(Clone)") {
			var mob = Retrieve<Mob> (null, true).FirstOrDefault();
			if (mob == null || (!mob.def.isMatryoshka && mob.def.type != Models.Defs.MobType.UFO)) {
				if (OnProcessObject != null) {
					OnProcessObject ();
				}
				ot.OnClick (gameObject);
			}
		}
		else if (bd && bd.hasProductBalloon) {
			if (OnBallonMoveProcess != null) {
				OnBallonMoveProcess (bd);
			}
			if (OnProcessObject != null) {
				OnProcessObject ();
			}
			bd.GetBalloon ().OnClick (gameObject);
		}
		else {
			if (OnBallonMoveProcess != null) {
				OnBallonMoveProcess (null);
			}
		}

		// Small margins keep the view scrolling while the finger sweeps near the edge.
		TouchMove (false, false);
	}
	
	/// <summary>
	/// Starts the tap.
	/// </summary>
	/// <param name="sel">Sel.</param>
	void StartTap (object sel)
	{
		// Any previous selection is cleared before the press, and the button shows its pressed
		// state until StopTap or ProcessTap releases it.
		Unselect ();
		selectedObject = sel;
		var btn = sel as Button;
		if (btn != null) {
			btn.OnPressed (Vector2.zero);
		}

		m_state = Status.TAP;
		m_totalScroll = 0f;

		var touches = InputManager.touches;

		if (touches.Length == 0) {
			return;
		}

		m_lastPosition = touches [0].position;
	}

	/// <summary>
	/// Processes the tap.
	/// </summary>
	void ProcessTap () {
		var touches = InputManager.touches;

		if (touches.Length == 0) {
			return;
		}

		Vector2 t = touches [0].position;
		m_totalScroll += ToViewportDistance (m_lastPosition, t);
		m_lastPosition = touches [0].position;
		
		// Moving past the tap threshold turns the tap into a scroll. The button is released
		// without a click, and camera reverb stays off until StopAll.
		if (m_totalScroll > m_tapThreshould) {
			m_state = Status.SCROLLING;
			gridCamera.enableReverb = false;
			var btn = selectedObject as Button;
			if (btn != null) {
				btn.OnRelease (Vector2.zero);
			}
			selectedObject = null;

		}
	}

	/// <summary>
	/// Stops the tap.
	/// </summary>
	void StopTap () {
		// Order on release: release visual, then OnProcessObject, then the click.
		var btn = selectedObject as Button;
		if (btn != null) {
			btn.OnRelease (Vector2.zero);
		}
		if (OnProcessObject != null) {
			OnProcessObject ();
		}
		if (btn != null) {
			btn.OnClick (gameObject);
		}
		if (selectedObject is Mob) {
			(selectedObject as Mob).OnTap ();
		}
		else if (selectedObject is Visitor) {
			Visitor v = (selectedObject as Visitor);
			if(v != null && v.OnTap != null){
				v.OnTap();
			}
		}
		selectedObject = null;
		m_state = Status.NONE;
	}

	/// <summary>
	/// Starts the zoom.
	/// </summary>
	void StartZoom () {
		var touches = InputManager.touches;

		if (touches.Length == 0) {
			return;
		}

		m_state = Status.ZOOMING;

		// World positions are kept for panning and screen positions for measuring the spread.
		m_lastPosition1 = ToWorld (touches[0].position);
		m_lastPosition2 = ToWorld (touches[1].position);
		m_lastScreenPosition1 = touches[0].position;
		m_lastScreenPosition2 = touches[1].position;
	}

	/// <summary>
	/// Processes the zoom.
	/// </summary>
	void ProcessZoom () {

		var touches = InputManager.touches;

		if (touches.Length == 0) {
			return;
		}
		
		// A positive diff means the fingers spread apart. Example: a spread growth of 6 world
		// units gives zoomValue = -2. Dividing by 3 damps the pinch.
		float deltaMagnitudeDiff = (ToWorld (touches[0].position) - ToWorld (touches[1].position)).magnitude - (ToWorld (m_lastScreenPosition1) - ToWorld (m_lastScreenPosition2)).magnitude;
		
		float zoomValue = -deltaMagnitudeDiff/3f;

		m_totalScroll += Mathf.Abs (zoomValue);
		
		if (SingletonBehaviour<GridFacade>.Instance.features[FeatureType.MOVE_CAMERA].isAvailable) {
			gridCamera.Zoom (zoomValue);
		}
		
		if (SingletonBehaviour<GridFacade>.Instance.features[FeatureType.MOVE_CAMERA].isAvailable) {
			
			Unselect ();
			
			// Each finger's world movement is halved and summed, so the camera pans by the negated
			// average, keeping the midpoint under the fingers.
			Vector2 dp = - (ToWorld (touches [0].position) - m_lastPosition1) * 0.5f;
			Vector2 dp2 = - (ToWorld (touches [1].position) - m_lastPosition2) * 0.5f;
			
			gridCamera.Move (dp + dp2);
		}
		
		m_lastPosition1 = ToWorld (touches[0].position);
		m_lastPosition2 = ToWorld (touches[1].position);
		m_lastScreenPosition1 = touches[0].position;
		m_lastScreenPosition2 = touches[1].position;
	}

	/// <summary>
	/// Stops the zoom.
	/// </summary>
	void StopZoom () {
		
		StopAll ();

		var touches = InputManager.touches;

		if (touches.Length == 0) {
			return;
		}

		// When one finger stays after a pinch, it continues as a scroll from where it is, with no
		// tap or hold.
		if (touches.Length == 1) {
			m_state = Status.SCROLLING;
			gridCamera.enableReverb = false;
			m_lastPosition = touches[0].position;
		}
		
		m_totalScroll = 0f;
		// The coroutine is started by name, so renaming _stopZoom breaks it without a compile
		// error.
		StartCoroutine ("_stopZoom");
	}

	public bool isZoomCoroutine = false;

	/// <summary>
	/// Stops the zoom.
	/// </summary>
	protected IEnumerator _stopZoom ()
	{
		isZoomCoroutine = true;
		float zoomSpeed = 0.08f;
		// Eases the zoom back into [PinchMin, pinchMax] by 8% of the overshoot per frame. Example:
		// overshoot 5 gives a step of 0.4, then 0.368, and so on. It stops once the step drops
		// below 0.08, that is an overshoot under 1, or at once when already in range. A new pinch
		// or clearing isZoomCoroutine also ends it.
		while (m_state != Status.ZOOMING && isZoomCoroutine) {
			float zoomValue = 0;
			if( gridCamera.zoomValue > gridCamera.pinchMax ){
				zoomValue = Mathf.Abs (gridCamera.pinchMax - gridCamera.zoomValue) * zoomSpeed * (-1);
				gridCamera.Zoom ( zoomValue );
			}
			else if ( gridCamera.zoomValue < gridCamera.PinchMin ) {
				zoomValue = Mathf.Abs (gridCamera.PinchMin - gridCamera.zoomValue) * zoomSpeed;
				gridCamera.Zoom ( zoomValue );
			}

			if (Mathf.Abs (zoomValue) < zoomSpeed) {
				isZoomCoroutine = false;
				yield break;
			}

			yield return 0;
		}
		isZoomCoroutine = false;
		yield break;
	}

	/// <summary>
	/// Starts the hold.
	/// </summary>
	void StartHold () {
		var touches = InputManager.touches;
		
		if (touches.Length == 0) {
			return;
		}
		
		m_lastPosition = touches [0].position;
		m_state = Status.HOLDING;
		m_totalScroll = 0f;
        // Time and frame are both recorded: the hold needs a minimum number of frames and measures
        // its progress in seconds.
        m_holdStartTime = Time.time;
        m_holdStartFrame = Time.frameCount;
        m_lastHoldValue = 0f;
	}

	/// <summary>
	/// Processes the hold.
	/// </summary>
	void ProcessHold () {

		var touches = InputManager.touches;

		if (touches.Length == 0) {
			return;
		}

		m_totalScroll += ToViewportDistance (m_lastPosition, touches [0].position);

		if (m_totalScroll <= m_tapThreshould && enableSelect) {
			//HOLD pattern
            float time = Time.time - m_holdStartTime;
            int frame = Time.frameCount - m_holdStartFrame;
            // Example: 0.15 s after a press with a 0.3 s threshold gives a hold value of 0.5.
            // Updates stop once the value reaches 1.
            if (frame >=  holdFrameCount && m_lastHoldValue < 1f &&  SingletonBehaviour<GridFacade>.Instance.features[FeatureType.MOVE_BUILDING].isAvailable) {
				m_lastHoldValue = Mathf.Clamp (time / holdTimeThreshold, 0f, 1f);
                HoldObject (m_lastHoldValue);
			}

			if (SingletonBehaviour<GridFacade>.Instance.features[FeatureType.MOVE_CAMERA].isAvailable) {
				// Small drift under the tap threshold still pans the camera, so it tracks the
				// finger during a hold.
				gridCamera.Move (-(ToWorld (touches [0].position) - ToWorld (m_lastPosition)));
			}
		}
		else if (enableScroll) {
			//Scroll pattern.
			UnholdBuilding ();
			m_state = Status.SCROLLING;
			gridCamera.enableReverb = false;
		}
		else {
			UnholdBuilding ();
			m_state = Status.NONE;
		}
		// Updated on every branch, so a scroll that starts here begins from the current position.
		m_lastPosition = touches [0].position;
	}

	/// <summary>
	/// Stops the hold.
	/// </summary>
	void StopHold () {

		UnholdBuilding ();
		m_state = Status.NONE;
		// Uses m_lastPosition because the ending touch may already be gone. It selects only when
		// the finger stayed within the tap threshold.
		if (m_totalScroll <= m_tapThreshould && enableSelect) {
			SelectObject (m_lastPosition);
		}

		m_totalScroll = 0f;
	}

	/// <summary>
	/// Processes the scroll.
	/// </summary>
	void ProcessScroll () {

		var touches = InputManager.touches;

		if (touches.Length == 0) {
			return;
		}

		Vector2 t = touches [0].position;
		float dd = ToViewportDistance (m_lastPosition, t);

		if (SingletonBehaviour<GridFacade>.Instance.features[FeatureType.MOVE_CAMERA].isAvailable) {
			// The selection is dropped once, when the scroll since the last selection first
			// crosses 0.2 viewport units. Shorter drags keep it.
			if (m_totalScrollAfterSelect < m_unselectThreshold && m_totalScrollAfterSelect + dd >= m_unselectThreshold) {
				Unselect ();
			}

			// The camera moves by the negated world delta, so the map follows the finger.
			gridCamera.Move (-(ToWorld (t) - ToWorld (m_lastPosition)));
		}

		m_totalScrollAfterSelect += dd;

		m_totalScroll += dd;
		m_lastPosition = t;

		if (OnProcessScroll != null) {
			OnProcessScroll (t, m_totalScroll);
		}
	}

	/// <summary>
	/// Stops the scroll.
	/// </summary>
	void StopScroll () {
		StopAll ();		
		m_totalScroll = 0;
	}

	/// <summary>
	/// Starts the move.
	/// </summary>
	/// <param name="building">Building.</param>
	public void StartMove (Building building) {

		var touches = InputManager.touches;
		if (touches.Length == 0) {
			return;
		}

		m_state = Status.MOVING;
		if (OnGrabBuilding != null) {
			OnGrabBuilding (building, touches [0].position);
		}

		m_lastPosition = touches [0].position;
	}

	/// <summary>
	/// Processes the move.
	/// </summary>
	void ProcessMove () {

		var touches = InputManager.touches;

		if (touches.Length == 0) {
			return;
		}
				
		Vector2 t = touches [0].position;

		if (OnMove != null) {
			// OnMove gets the world-space delta since the last frame, not an absolute position.
			OnMove (ToWorld (t) - ToWorld (m_lastPosition));
		}
				
		m_totalScroll += ToViewportDistance (m_lastPosition, t);
		m_lastPosition = t;

		// Large margins are off, so dragging a building toward the edge scrolls the view.
		TouchMove (true, false);
	}


	
	/// <summary>
	/// Stops the move.
	/// </summary>
	void StopMove () {

		UnholdBuilding ();

		// A drag that barely moved counts as a tap and selects what is under the finger.
		if (m_totalScroll <= m_tapThreshould && enableSelect) {
			SelectObject (m_lastPosition);
		}

		// OnRelease runs before StopAll resets the state, so listeners still see MOVING.
		if (OnRelease != null) {
			OnRelease ();
		}
		
		StopAll ();

		m_totalScroll = 0;
	}

	/// <summary>
	/// Holds the building.
	/// </summary>
	/// <param name="building">Building.</param>
	/// <param name="value">Value.</param>
	public void HoldBuilding (Building building, float value) {

		Features features = SingletonBehaviour<GridFacade>.Instance.features;

		if (!features [FeatureType.SELECT_BUILDING].isAvailable) {
			return;
		}


		holdingBuilding = building;

		if (OnHoldBuilding != null) {
			OnHoldBuilding (building, value);
		}
	}

	/// <summary>
	/// Unholds the building.
	/// </summary>
	public void UnholdBuilding () {
		// Listeners are notified only when something was actually held.
		if (holdingBuilding != null) {
			if (OnHoldBuilding != null) {
				OnHoldBuilding (null, 0f);
			}
		}
		
		holdingBuilding = null;
	}

	/// <summary>
	/// Selects the safe building.
	/// </summary>
	/// <param name="building">Building.</param>
	public void SelectSafeBuilding (Building building)
	{
		// Selection through this entry point is ignored outside the in-game state.
		var state = SingletonBehaviour<Main>.Instance.GetCurrentState<Main> ();
		if (state is MainStates.InGameState) {
			SelectBuilding (building);
		}
	}

	/// <summary>
	/// Selects the building.
	/// </summary>
	/// <param name="building">Building.</param>
	public void SelectBuilding (Building building) {
		SelectBuilding (building, false);
	}
	
	/// <summary>
	/// Selects the building.
	/// </summary>
	/// <param name="building">Building.</param>
	public void SelectBuilding (Building building, bool force) {
		// A null building gives id 0. With SELECT_BUILDING off, only the definition id stored in
		// features.param can still be selected, unless force is set.
		int id = building != null ? building.model.def.id : 0;

		Features features = SingletonBehaviour<GridFacade>.Instance.features;

		if (!force && !features [FeatureType.SELECT_BUILDING].isAvailable && id != features.param) {
			return;
		}

		UnselectField ();


		selectedBuilding = building;
		lastSelectedBuilding = building;
		
		if (OnSelectBuilding != null) {
			OnSelectBuilding (building);
		}
		
		// Restarts the distance counted toward dropping the selection by scroll.
		m_totalScrollAfterSelect = 0f;
		
		// Emitting ALL on the user model lets its listeners refresh for the new selection.
		SingletonBehaviour<GridFacade>.Instance.session.self.Emit (Models.UserModel.EventType.ALL, null);
	}

	/// <summary>
	/// Unselects the building.
	/// </summary>
	public void UnselectBuilding () {		
		UnselectBuilding (false);
	}

	/// <summary>
	/// Unselects the building.
	/// </summary>
	public void UnselectBuilding (bool force) {
		if (!force && !SingletonBehaviour<GridFacade>.Instance.features [FeatureType.UNSELECT_BUILDING].isAvailable) {
			return;
		}
		
		if (selectedBuilding != null) {
			if (OnSelectBuilding != null) {
				OnSelectBuilding (null);
			}
		}
		
		selectedBuilding = null;
	}
	
	/// <summary>
	/// Selects the field.
	/// </summary>
	/// <param name="field">Field.</param>
	public void SelectField (global::Grid field) {

		// This call is not forced, so with UNSELECT_BUILDING off the building stays selected
		// alongside the field.
		UnselectBuilding ();
		
		selectedField = field;

		if (OnSelectField != null) {
			OnSelectField (field);
		}
	}
	
	/// <summary>
	/// Unselects the field.
	/// </summary>
	public void UnselectField () {
		
		if (selectedField != null) {
			if (OnSelectField != null) {
				OnSelectField (null);
			}
		}
		
		selectedField = null;
	}
	
	/// <summary>
	/// Unselect this instance.
	/// </summary>
	public void Unselect () {
		
		if (holdingBuilding != null) {
			if (OnHoldBuilding != null) {
				OnHoldBuilding (null, 0f);
			}
		}
		
		if (selectedField != null) {
			if (OnSelectField != null) {
				OnSelectField (null);
			}
		}
		
		// Building listeners are told only when UNSELECT_BUILDING is available, but
		// selectedBuilding is cleared below in either case.
		if (selectedBuilding != null) {
			if (SingletonBehaviour<GridFacade>.Instance.features [FeatureType.UNSELECT_BUILDING].isAvailable) {
				if (OnSelectBuilding != null) {
					OnSelectBuilding (null);
				}
			}
		}
		
		holdingBuilding = null;
		selectedField = null;
		selectedBuilding = null;
	}

	/// <summary>
	/// Holds the object.
	/// </summary>
	/// <param name="value">Value.</param>
	void HoldObject (float value) {
		// A building already held keeps priority over whatever is under the finger now, as long as
		// it can be moved or pretends to.
		if (holdingBuilding != null) {
			if (holdingBuilding.isMoveable || holdingBuilding.pretendMoveable) {
				HoldBuilding (holdingBuilding, value);
				return;
			}
		}
		Building building = Retrieve<Building> (null, false).FirstOrDefault (b => b.isMoveable || b.pretendMoveable);
		if (building != null) {
			HoldBuilding (building, value);
		}
	}

	/// <summary>
	/// Selects the object.
	/// </summary>
	/// <param name="screenPos">Screen position.</param>
	void SelectObject (Vector2 screenPos) {
		// Handlers come nearest first. A Mob does not end the search, but a Visitor or a Building
		// does. When the search does not end here, field selection below also runs.
		foreach (ITapHandler handler in RetrieveObjects (false)) {
            if (!handler.RespondTo ())
            {
                continue;
            }

            if (handler is Mob) {
				if (SingletonBehaviour<GridFacade>.Instance.features [FeatureType.COLLECT_INPUT].isAvailable) {
					StartTap (handler);
				}
				continue;
			}
			
			if (handler is Visitor) {
				if (SingletonBehaviour<GridFacade>.Instance.features [FeatureType.COLLECT_INPUT].isAvailable) {
					StartTap (handler);
					return;
				}
				continue;
			}
			
			if (handler is Building) {
				SelectBuilding (handler as Building);
				if (OnTap != null) {
					OnTap (screenPos, handler as Building);
				}
				return;
			}
		}

		//タップした位置にとりあえず飛ぶ
		if (SingletonBehaviour<GridFacade>.Instance.features [FeatureType.SELECT_FIELD].isAvailable) {			
			// The touched world point is rounded to the nearest grid cell. Example: (3.6, -1.2)
			// becomes cell (4, -1).
			var pos = GridFacade.WorldToGrid (ToWorld (screenPos));
			pos.x = Mathf.Round (pos.x);
			pos.y = Mathf.Round (pos.y);
			SelectField (new global::Grid ((int)pos.x, (int)pos.y));
			
			if (OnTap != null) {
				OnTap (screenPos, null);
			}
		}
	}

	/// <summary>
	/// Starts the range.
	/// </summary>
	/// <param name="range">Range.</param>
	/// <param name="pos">Position.</param>
	void StartRange (FieldRange range, Vector2 pos) {

		// A range drag reuses the MOVING state, so ProcessMove and StopMove handle it like a
		// building drag.
		m_state = Status.MOVING;
		if (OnSelectRange != null) {
			OnSelectRange (range, pos);
		}

		m_lastPosition = pos;
	}
	
	/// <summary>
	/// Entered from outside this class. Update keeps this state even while locked or while the UI
	/// is busy.
	/// </summary>
	public void StartHoldAttacker () {
		var touches = InputManager.touches;
		
		if (touches.Length == 0) {
			return;
		}

		m_holdStartTime = Time.time;
		m_holdStartFrame = Time.frameCount;
		m_lastHoldValue = 0f;
		
		m_lastPosition = touches [0].position;
		m_state = Status.HOLDING_ATTACKER;
	}
	
	void ProcessHoldAttacker () {
		var touches = InputManager.touches;
		
		if (touches.Length == 0) {
			return;
		}
		
		Vector2 t = touches [0].position;
		
		Vector3 pos = GridFacade.WorldToGrid (ToWorld (t));
		if (OnMoveHoldAttacker != null) {
			OnMoveHoldAttacker (pos);
		}

		// Large margins are off, so aiming near the edge scrolls the view.
		TouchMove (true, false);
		
		m_lastPosition = t;
	}
	
	void ReleaseAttacker () {
		// The touch has ended by now, so the last recorded position is the release point.
		Vector3 pos = GridFacade.WorldToGrid (ToWorld (m_lastPosition));
		
		if (OnReleaseAttacker != null) {
			OnReleaseAttacker (pos);
		}
		
		m_state = Status.NONE;
		m_totalScroll = 0f;
	}

	/// <summary>
	/// Stops all.
	/// </summary>
	void StopAll () {
		
		m_state = Status.NONE;
		
		// Scrolling states turn camera reverb off. Every gesture ends here, which turns it back
		// on.
		gridCamera.enableReverb = true;
	}
}

} // namespace President.Grid
