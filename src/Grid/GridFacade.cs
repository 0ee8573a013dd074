/*
 * Drives the in-game city grid. It binds a session's building, user, item, ability and monster
 * models to scene objects, converts between grid and world coordinates, switches the grid among
 * manipulation modes, and pushes shader globals that shade buildable and not-buildable ground.
 * Initialize runs as a coroutine while m_initializingLock is held: it creates a view for every
 * building model, subscribes the Handle* methods to model events and enters the normal viewing
 * mode. Update does nothing until that lock is released and Activate has been called. Model events
 * then arrive through the Handle* methods, which keep the buildings list and modelToBuilding in
 * step and forward each event to the handler and decorator components on the same GameObject. Grid
 * modes are entered through StartMode, and m_bgMono, set directly or by tweens named "BGMono" that
 * call OnUpdateBGMono, feeds UpdateBuildableArea.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Grid.GridManipulators;
using President.Models;
using President.Models.Defs;
using President.Tutorial;

namespace President.Grid
{
	/// <summary>
	/// The instance is reached through SingletonBehaviour&lt;GridFacade&gt;.Instance. The static
	/// coordinate helpers also go through it, so GridToWorld and WorldToGrid depend on that
	/// instance's transform.
	/// </summary>
	public class GridFacade : SingletonBehaviour<GridFacade>, IFramerateRequester
	{
		static Logger logger = new Logger("ingame.grid.facade");

		[SerializeField]
		private BuildingParameters m_buildingParameters;

		[SerializeField]
		private Building m_buildingPrefab;

		[SerializeField]
		private Building m_temporaryBuildingPrefab;

		[SerializeField]
		private Building m_objectBuildingPrefab;

		[SerializeField]
		private FieldRange m_buildingRegionPrefab;

		[SerializeField]
		private FieldRange m_fieldRegionPrefab;

		[SerializeField]
		private AnimationCurve m_initialCameraRotationCurve;

		[SerializeField]
		private AnimationCurve m_initialCameraZoomCurve;

		[SerializeField]
		private AnimationCurve m_initialCameraPositionCurve;

		[SerializeField]
		private AnimationCurve m_buildingPlottingCurve;

		/// <summary>
		/// UpdateBuildableArea uses the ...1 values as _NotBuildable and _NotBuildableMono outside
		/// a BuildingManipulator state and the ...2 values inside one; when no not-buildable area
		/// is shown, both shader values are set to 1 instead.
		/// </summary>
		[SerializeField]
		float m_notBuildableColor1; // 建設不可領域の白黒(設置物)

		[SerializeField]
		float m_notBuildableColor2; // 建設不可領域の白黒(建造モード時)

		[SerializeField]
		float m_notBuildableMono1; // 建設不可領域のグレースケール度(通常)

		[SerializeField]
		float m_notBuildableMono2; // 建設不可領域のグレースケール度(建造モード時)

		/// <summary>
		/// Runs from 0 to 1 and is changed only through OnUpdateBGMono. Any value above 0 turns on
		/// BG_MONO_ON and BG_GRID_ON in UpdateBuildableArea.
		/// </summary>
		float m_bgMono = 0f; // BGのグレースケール度

		/// <summary>
		/// One step along grid x moves (50, 25) in local space and one step along grid y moves (50,
		/// -25), so grid (1,1) lands at local (100, 0). GridToLocal, WorldToGrid and Size all read
		/// these two vectors, so changing either changes every conversion.
		/// </summary>
		public static readonly Vector2 offsetX = new Vector2(50, 25);
		public static readonly Vector2 offsetY = new Vector2(50, -25);
		/// <summary>
		/// Depth is the local y times this factor, so a cell at local y 25 gets z 100.
		/// </summary>
		public static readonly float zFactor = 4;

		public AnimationCurve holdScaleAnimation;

		/// <summary>
		/// Only the InitializeEffect state asks FramerateController for the input-handling rate;
		/// every other state, the normal viewer included, returns SLEEP. Start registers this
		/// requester.
		/// </summary>
		FramerateController.State IFramerateRequester.GetRate()
		{
			if (this.GetCurrentState() is InitializeEffect)
			{
				return FramerateController.State.HANDLING_USER_INPUT;
			}
			else
			{
				return FramerateController.State.SLEEP;
			}
		}

		bool m_activated = false;
		Session m_session;

		/// <summary>
		/// Held for the whole of Initialize. Update returns at once while it is locked, so session
		/// ticks and background actions wait until initialization has finished.
		/// </summary>
		Locker m_initializingLock = new Locker();
		public Locker initializingLock
		{
			get { return m_initializingLock; }
		}

		/// <summary>
		/// Passed to every placement check made through IsPlacable and Modify.
		/// </summary>
		Features m_features = new Features();
		public Features features
		{
			get { return m_features; }
		}

		public BuildingParameters buildingParameters { get { return m_buildingParameters; } }
		public FieldRange buildingRegionPrefab { get { return m_buildingRegionPrefab; } }
		public FieldRange fieldRegionPrefab { get { return m_fieldRegionPrefab; } }

		public AnimationCurve initialCameraRotationCurve { get { return m_initialCameraRotationCurve; } }
		public AnimationCurve initialCameraZoomCurve { get { return m_initialCameraZoomCurve; } }
		public AnimationCurve initialCameraPositionCurve { get { return m_initialCameraPositionCurve; } }
		public AnimationCurve buildingPlottingCurve { get { return m_buildingPlottingCurve; } }

		/// <summary>
		/// First in, first out. Update runs at most one queued action per frame, and only after
		/// Activate, with a session set and the initializing lock free.
		/// </summary>
		Queue<Action> m_backgroundActionQueue = new Queue<Action>();
		public void ScheduleBackground(Action action)
		{
			m_backgroundActionQueue.Enqueue(action);
		}

		/// <summary>
		/// Starts false and is set only by PermitSE; nothing in this class sets it back.
		/// </summary>
		public bool canPlaySE
		{
			get;
			private set;
		}

		public void PermitSE()
		{
			canPlaySE = true;
		}

		public Session session
		{
			get
			{
				return m_session;
			}
			// The previous session is unsubscribed and disposed before the new one is stored. The
			// new value must be non-null, because its event is subscribed to without a check.
			set
			{
				if (m_session != null)
				{
					m_session.OnEvent -= HandleSessionEvent;
					m_session.Dispose();
				}
				m_session = value;
				m_session.OnEvent += HandleSessionEvent;
			}
		}

		/// <summary>
		/// Reads session.user, while currentUser reads session.self. storageBuildings follows the
		/// former and items follows the latter. loginUser does not check for a null session, unlike
		/// currentUser.
		/// </summary>
		public UserModel loginUser
		{
			get
			{
				return session.user;
			}
		}
		public UserModel currentUser
		{
			get
			{
				if (session == null)
					return null;
				return session.self;
			}
		}
		public StorageBuildings storageBuildings
		{
			get
			{
				return loginUser.storageBuildings;
			}
		}

		public Items items
		{
			get
			{
				return currentUser.items;
			}
		}

		GridEffects m_effects = null;
		/// <summary>
		/// Awake caches the component; before that, the getter looks it up on each call.
		/// </summary>
		public GridEffects effects
		{
			get
			{
				if (m_effects != null)
				{
					return m_effects;
				}
				return GetComponent<GridEffects>();
			}
		}

		public VirtualBuildingPlacer virtualBuildings
		{
			get { return GetComponent<VirtualBuildingPlacer>(); }
		}

		public List<Building> buildings = new List<Building>();
		public List<Monster> monsters = new List<Monster>();
		/// <summary>
		/// Concat is deferred, so the result is evaluated when iterated. It captures the buildings
		/// list object present at the time of the call, so after InitBuildings swaps in a new list,
		/// an enumerable fetched earlier still walks the old one.
		/// </summary>
		public IEnumerable<Building> allBuildings
		{
			get
			{
				var ret = buildings as IEnumerable<Building>;
				foreach (var trader in GetComponents(typeof(IHasBuildings)).Cast<IHasBuildings>())
				{
					ret = ret.Concat(trader.buildings);
				}
				return ret;
			}
		}


		/// <summary>
		/// Set in Initialize from the session's area definition. It stays non-null even when
		/// areaSetting.dontUseGroundInfo gives the building models a null provider instead, and
		/// placement checks here still receive it.
		/// </summary>
		public IGroundInformationProvider groundInfo { get; private set; }

		/// <summary>
		/// Maps each model to its live view. AddBuilding and RemoveBuilding keep it in step with
		/// the buildings list; Retrieve reads it, and Cleanup empties it.
		/// </summary>
		protected Dictionary<IBuildingModel, Building> modelToBuilding = new Dictionary<IBuildingModel, Building>();

		/// <summary>
		/// Draws line effects around the areas given to SetAreas. UpdateLines gives it the current
		/// user's buildable area, and OnDestroy disposes it.
		/// </summary>
		private AreaDrawer<LineEffect> m_fieldsDrawer = new AreaDrawer<LineEffect>(GridEffects.Type.LINE_EFFECT);

		public EventQueue eventQueue = new EventQueue();

		public readonly StorageTracker tracker = new StorageTracker();

		/// <summary>The facilities on the grid, inactive ones included.</summary>
		public List<Facility> FindFacilities() { return GetComponentsInChildren<Facility>(true).ToList(); }

		[SerializeField]
		private GameObject tileMapRenderDataRoot;

		public GameObject TileMapRenderDataRoot
		{
			get
			{
				return tileMapRenderDataRoot;
			}
		}

		/// <summary>
		/// Looked up on each access; Awake adds the component.
		/// </summary>
		public MarkerController markerController { get { return GetComponent<MarkerController>(); } }

		/// <summary>
		/// Adds the marker and inviolable-area components before anything else can ask for them,
		/// and caches GridEffects for the effects getter.
		/// </summary>
		void Awake()
		{
			gameObject.AddComponent<MarkerController>();
			gameObject.AddComponent<InviolableAreaDrawer>();
			m_effects = GetComponent<GridEffects>();
		}

		void Start()
		{
			SingletonBehaviour<FramerateController>.Instance.Register(this);
		}

		/// <summary>
		/// Takes hold of the camera, the game UI and the tutorial controller, then sets the flag
		/// that Update requires before it ticks the session.
		/// </summary>
		public void Activate()
		{
			SingletonBehaviour<GridCamera>.Instance.Acquire();
			GameUI.Instance.Acquire();
			SingletonBehaviour<TutorialController>.Instance.Acquire();
			m_activated = true;
		}

		/// <summary>
		/// Empties the model-to-view map and the virtual buildings, but leaves the buildings list
		/// and its views in place.
		/// </summary>
		public void Cleanup()
		{
			modelToBuilding.Clear();
			virtualBuildings.Clear();
		}

		/// <summary>
		/// Coroutine that must finish before Update does anything; the lock taken here is released
		/// only at its last line.
		/// </summary>
		public IEnumerator Initialize(Session session)
		{
			SingletonBehaviour<BackBuildingViewManager>.Instance.isActive = false;
			m_initializingLock.Lock();
			// The background is presented and awaited first, and the ground provider below is
			// built from the same area definition and area setting.
			yield return SingletonBehaviour<BGManager>.Instance.Present(session.areaSetting, session.self.area.def);
			var info = new FieldTypeGroundInfomationProvider();
			info.SetUp(session.self.area.def, session.areaSetting);
			groundInfo = info;
			// When the area setting disables ground info, the building models get a null provider,
			// while groundInfo here keeps the real one.
			if (session.areaSetting.dontUseGroundInfo)
			{
				session.buildings.SetGroundInfo(new NullGroundInformationProvider(), true);
			}
			else
			{
				session.buildings.SetGroundInfo(groundInfo, true);
			}
			// The session setter is used so the previous session is disposed and
			// HandleSessionEvent is subscribed.
			this.session = session;
			session.buildings.OnEvent += HandleEvent;
			if (storageBuildings != null)
			{
				storageBuildings.OnEvent += HandleEventStorage;
			}
			session.self.OnEvent += HandleUserEvent;
			foreach (var user in session.otherUsers)
			{
				// The self user is skipped here because HandleUserEvent is already subscribed to
				// it; the rest get HandleOtherUserEvent.
				if (user == session.self)
					continue;
				user.OnEvent += HandleOtherUserEvent;
			}
			if (items != null)
			{
				items.OnEvent += HandleItemOnEvent;
			}
			session.happenings.OnMonsterEvent += HandleMonsterEvent;
			GetComponent<ActionVisualizer>().SetSession(session);

			// The camera area and position are set before the building views are created, and the
			// views exist before the self user replays its events.
			InitializeCamera(session);
			yield return InitBuildings();
			session.self.InvokeEvents();

			if (session.abilities != null) 
			{
				session.abilities.OnEvent += HandleAreaAbilityOnEvent;
				session.abilities.ReSetting();
			}

			// Each yield of 0 waits one frame, so monster creation, entering normal mode and
			// drawing the lines each run in a later frame.
			yield return 0;

			InitMonster();

			yield return 0;

			StartNormal();

			yield return 0;

			UpdateLines();

			UpdateBuildableArea();

			SingletonBehaviour<TutorialController>.Instance.Initialize(session);

			// Mobs and attackers left from an earlier session are cleared; attackers are set up
			// again only for multiplayer sessions.
			MobController.Instance.RemoveAllMob();
			AttackerController.I.CleanUp();
			if (session.isMulti) AttackerController.I.InitializeForMulti(session.attackers);

			// A synthetic INITIALIZE event is handed straight to the user handlers and the
			// decorators. Emit with ALL then goes through the self user's own event, which
			// HandleUserEvent also receives.
			HandleUserEvent(new UserModel.Event(UserModel.EventType.INITIALIZE, null));
			session.self.Emit(UserModel.EventType.ALL, null);

			m_initializingLock.Unlock();
		}

		/// <summary>
		/// Returns null when the model has no view on this grid.
		/// </summary>
		public Building Retrieve(BuildingModel model)
		{
			Building building = null;
			modelToBuilding.TryGetValue(model, out building);
			return building;
		}

		void InitializeCamera(Session session)
		{
			if (session == null)
			{
				return;
			}
			// A multiplayer session limits the camera to the user's area range; otherwise the
			// camera uses the area definition's full maxSize.
			SingletonBehaviour<GridCamera>.Instance.SetArea(session.isMulti ? session.self.area.range : session.self.area.def.maxSize);

			var buildings = session.buildings;

			if (buildings == null)
            {
                return;
            }
            // FirstOrDefault対策
            var head = buildings.GetHead();
            if (head.Count() == 0)
            {
                return;
            }
            // Picks the first head building owned by the self user; with none, the camera keeps
            // its current position.
            var selfbuilding = head.Where(x => x.user.IsSameUser(session.self)).FirstOrDefault();

			if (selfbuilding == null)
			{
				return;
			}

			var pos = GridToWorld(selfbuilding.pos);
			SingletonBehaviour<GridCamera>.Instance.MoveTo(pos);
		}

		/// <summary>
		/// Keeps views in step with the building models. CREATE builds and registers a view, DELETE
		/// unregisters and releases one, and every event type is then passed to the
		/// BuildingsEventHandler components before the decorators refresh.
		/// </summary>
		void HandleEvent(Buildings.Event evt)
		{
			switch (evt.type)
			{
				case Buildings.EventType.CREATE:
					var crtBuilding = CreateBuilding(evt.model, BuildingConfig.GetNormal(evt.model));
					AddBuilding(crtBuilding);
					// RESTORE is emitted only after the view is in the map, so listeners can find
					// the new view through Retrieve.
					crtBuilding.buildingModel.Emit(BuildingModel.EventType.RESTORE, null);
					break;
				case Buildings.EventType.DELETE:
					// Linear scan of the list. A model without a view is ignored here, but the
					// event is still forwarded below.
					var rmvBuilding = buildings.Where(x => x.model == evt.model).FirstOrDefault();
					if (rmvBuilding != null)
					{
						RemoveBuilding(rmvBuilding);
						// Pending events run while the view still exists, before it is destroyed
						// or sent back to the prefab cache; Remove follows the same order.
						rmvBuilding.ProcessEvents();
						DestroyBuilding(rmvBuilding);
					}
					break;
				case Buildings.EventType.CHANGE_LEVELUP_SETTING:
					// Emits NONE on each rank-upable building of the current user, so listeners on
					// those models run again.
					foreach (var building in currentUser.buildings.rankUpableBuildings[currentUser])
					{
						building.Emit(BuildingModel.EventType.NONE, null);
					}
					break;
			}
			HandleBuildingsEvent(evt);
			InvokeDecorators();
		}

		/// <summary>
		/// The shader globals are refreshed first, then OnUpdate is called on each GridDecorator on
		/// this GameObject, in GetComponents order.
		/// </summary>
		void InvokeDecorators()
		{
			UpdateBuildableArea();

			var decorators = GetComponents<GridDecorator>();
			foreach (var decorator in decorators)
			{
				decorator.OnUpdate();
			}
		}

		void HandleSessionEvent(Session.Event evt)
		{
			if (evt.type == Session.EventType.FINISH_PREPARING)
			{
				GameUI.Instance.Refresh();
			}
			// With skill effects shown, the context is added to the queue of an effect state that
			// is already running. It is dropped while in BetMultiState, and otherwise the effect
			// state is entered with it. With effects hidden, SimpleEffect plays it on the grid
			// instead.
			if (evt.type == Session.EventType.PVP_SKILL_EVENT)
			{
				var context = evt.param as PvpEventContext;
				// 設定状況の可視化
				if (!App.Main.Instance.playerPrefsModel.hideActiveSkillEffect)
				{
					if (App.Main.Instance.GetCurrentState() is App.MainStates.PvPEventEffectState)
					{
						((App.MainStates.PvPEventEffectState)App.Main.Instance.GetCurrentState()).AddQueue(context);
						return;
					}
					else if (App.Main.Instance.GetCurrentState() is App.MainStates.BetMultiState)
					{
						// nothing
						return;
					}
					App.Main.Instance.GetState().Enter<App.MainStates.PvPEventEffectState>((p) => { p.Set(context); });
				}
				// 即時反映
				else
				{
					SimpleEffect(context.context);
				}
			}
		}
		public void UpdateLines()
		{
			// Replaces every area in the drawer with the current user's single buildable area.
			m_fieldsDrawer.SetAreas(new List<IArea> { currentUser.buildings.buildableArea });
		}

		void HandleEventStorage(StorageBuildings.Event evt)
		{
			GameUI.Instance.StorageButton.Reset();
		}

		/// <summary>
		/// Runs before the old views are destroyed. Held-over sprite holders are released first,
		/// then each current view lends out its holder: one holder is kept per asset location that
		/// the session's building models list as required, and each other holder goes back to its
		/// sprite.
		/// </summary>
		void CleanUpForVisit()
		{
			foreach (var holder in m_holdersForVisit)
			{
				holder.Value.Release();
			}
			m_holdersForVisit.Clear();

			// Both elements of each required-asset pair are added; the set removes duplicates.
			HashSet<AssetLocation> requiredLocations = new HashSet<AssetLocation>();
			foreach (var building in session.buildings)
			{
				foreach (var t in building.GetRequiredAssets())
				{
					requiredLocations.Add(t.first);
					requiredLocations.Add(t.second);
				}
			}
			foreach (var building in buildings)
			{
				var holder = building.sprite.ReleaseHolderTemporary();
				if (holder != null)
				{
					// Keeps only the first holder seen for a location; later views with the same
					// location get theirs back.
					if (requiredLocations.Contains(holder.baseHolder.location) && !m_holdersForVisit.ContainsKey(holder.baseHolder.location))
					{
						m_holdersForVisit[holder.baseHolder.location] = holder;
					}
					else
					{
						building.sprite.RestoreHolderTemporary(holder);
					}
				}
			}
		}

		Dictionary<AssetLocation, BuildingSpriteHolder> m_holdersForVisit = new Dictionary<AssetLocation, BuildingSpriteHolder>();

		/// <summary>
		/// Views are destroyed or sent back to the cache, then a fresh list is filled from the
		/// session models. modelToBuilding is not cleared here; AddBuilding overwrites the entry
		/// for each model.
		/// </summary>
		IEnumerator InitBuildings()
		{
			CleanUpForVisit();

			foreach (var building in buildings)
			{
				DestroyBuilding(building);
			}

			if (LODManager.Instance.isLowerDevice)
			{
				App.Main.Instance.CleanupMemory();
			}

			buildings = new List<Building>();

			// The flag is true only while the initial views are created with initialBuilding set,
			// and is cleared before the coroutine yields.
			BuildingModel.isCalcAll = true;
			foreach (var model in session.buildings)
			{
				AddBuilding(CreateBuilding(model, BuildingConfig.GetNormal(model), true));
			}
			BuildingModel.isCalcAll = false;

			yield return 0;
		}

		/// <summary>
		/// Destroys every monster object, then creates one per move happening; nothing is created
		/// when happenings is null.
		/// </summary>
		void InitMonster()
		{
			foreach (var monster in monsters)
			{
				Destroy(monster.gameObject);
			}

			monsters.Clear();

			if (session.happenings != null)
			{

				foreach (var monster in session.happenings.moveHappenings.Values)
				{
					monsters.Add(CreateMonster(monster));
				}
			}
		}

		/// <summary>
		/// Adding a second view for the same model replaces the map entry, but both views stay in
		/// the list.
		/// </summary>
		public void AddBuilding(Building building)
		{
			buildings.Add(building);
			modelToBuilding[building.model] = building;
		}

		void RemoveBuilding(Building building)
		{
			modelToBuilding.Remove(building.model);
			buildings.Remove(building);
		}

		/// <summary>
		/// Takes the view of a building off the grid, as for a deleted building; the model itself
		/// stays (the save-data editor stores it). A model without a view is left alone.
		/// </summary>
		public void Remove(BuildingModel model)
		{
			var building = Retrieve(model);
			if (building != null)
			{
				RemoveBuilding(building);
				building.ProcessEvents();
				DestroyBuilding(building);
			}
		}

		/// <summary>
		/// A temporary config wins over obj, and obj over the normal prefab. Temporary views are
		/// instantiated fresh and the rest come from PrefabCache; DestroyBuilding reads
		/// config.temporary to pick the matching way out.
		/// </summary>
		public Building CreateBuilding(IBuildingModel model, BuildingConfig config, bool initialBuilding = false)
		{
			Building prefab = config.temporary ? m_temporaryBuildingPrefab : config.obj ? m_objectBuildingPrefab : m_buildingPrefab;
			var building = config.temporary ? UnityUtils.Instantiate(prefab) : Singleton<PrefabCache>.Instance.Acquire(prefab) as Building;
			// The placeholders are in swapped order, so a model named "house" with def id 12 is
			// named "b_house_12".
			building.name = string.Format("b_{1}_{0}", model.def.id, model.name);
			if (!config.useBackView)
			{
				building.GetComponent<BackBuildingViewController>().Invalidate();
			}
			building.Initialize(this, model, config, initialBuilding);
			return building;
		}

		/// <summary>
		/// Builds a view for a temporary model using the def's default parameters and the External
		/// config. The listed components are then removed, leaving a display-only building.
		/// </summary>
		public Building CreateBuildingForDisplay(BuildingDef def)
		{
			var model = new TemporaryBuildingModel(def.defaultParam);
			model.ForcedHighGraphics();
			var building = CreateBuilding(model, BuildingConfig.External);
			if (building == null)
			{
				return null;
			}
			Destroy(building.GetComponent<FloatingPowerSupplyPresenter>());
			Destroy(building.GetComponent<AreaEffectController>());
			Destroy(building.GetComponent<AreaEffectDisplayController>());
			Destroy(building.GetComponent<CoinEffectController>());
			Destroy(building.GetComponent<MovingConstPresenter>());
			Destroy(building.GetComponent<AreaEffectAnimator>());
			Destroy(building.GetComponent<RendererHook>());
			return building;
		}

		/// <summary>
		/// Mirrors CreateBuilding: temporary views are destroyed and the others go back to
		/// PrefabCache.
		/// </summary>
		void DestroyBuilding(Building building)
		{
			if (building.config.temporary)
			{
				Destroy(building.gameObject);
			}
			else
			{
				Singleton<PrefabCache>.Instance.Release(building);
			}
		}

		/// <summary>
		/// Loads the character resource, adds a Monster component, moves the object to the Grid
		/// layer and parents it under this grid. The name has the form "m_{id}_{type}".
		/// </summary>
		public Monster CreateMonster(MoveHappeningModel monster)
		{
			var go = UnityUtils.Instantiate<GameObject>(Resources.Load("MapCharacter/Chara_Mob_Monster_A_001")).AddComponent<Monster>();
			go.gameObject.SetLayerRecursively(LayerManager.Grid);
			go.name = string.Format("m_{0}_{1}", monster.def.id, monster.def.type);
			go.transform.parent = transform;
			go.Initialize(monster);
			return go;
		}
		
		/// <summary>
		/// Inverts GridToLocal after undoing this object's transform, and discards the world z.
		/// Example: local (50, 25) gives x = (50*-25 - 25*50) / -2500 = 1 and y = (50*25 - 25*50) /
		/// 2500 = 0, so grid (1, 0).
		/// </summary>
		public static Vector3 WorldToGrid(Vector3 world)
		{
			world = SingletonBehaviour<GridFacade>.Instance.transform.InverseTransformPoint(world);

			Vector3 grid = new Vector3(
				(world.x * offsetY.y - world.y * offsetY.x) / Size(),
				(world.x * offsetX.y - world.y * offsetX.x) / -Size(),
				0);
			// z is taken from the grid y, not from the world z.
			grid.z = grid.y * zFactor;

			return grid;
		}

		/// <summary>
		/// Example: grid (2, 1) gives local x 2*50 + 1*50 = 150, y 2*25 - 25 = 25 and z 100.
		/// </summary>
		public static Vector3 GridToLocal(Vector3 grid)
		{
			Vector3 local = new Vector3(grid.x * offsetX.x + grid.y * offsetY.x, grid.x * offsetX.y + grid.y * offsetY.y, 0);
			local.z = local.y * zFactor;
			return local;
		}

		public static Vector3 GridToWorld(Vector3 grid)
		{
			return SingletonBehaviour<GridFacade>.Instance.transform.TransformPoint(GridToLocal(grid));
		}

		/// <summary>
		/// The determinant of the two offset vectors: 50*-25 - 50*25 = -2500. WorldToGrid divides
		/// by it to invert the mapping.
		/// </summary>
		static float Size()
		{
			return offsetX.x * offsetY.y - offsetY.x * offsetX.y;
		}

		void Update()
		{
			if (m_initializingLock.isLocked)
			{
				return;
			}
			if (!m_activated || session == null)
			{
				return;
			}
			// The session is ticked on every fourth frame only, and only while the time provider
			// is valid; frames 0, 4 and 8 tick, frames 1 to 3 do not.
			if (TimeProvider.defaultProvider.isValid && (Time.frameCount % 4) == 0)
			{
				var now = TimeProvider.time;
				session.OnTick(now);
			}

			if (m_backgroundActionQueue.Count > 0)
			{
				// The action is dequeued before it runs, so an action that throws is not retried.
				m_backgroundActionQueue.Dequeue()();
			}
		}

		/// <summary>
		/// Modes are recognised by their component being present on this GameObject. isMoving
		/// counts the moving selector and isMoveMode counts the plotter instead, so the two can
		/// differ.
		/// </summary>
		public bool isMoving
		{
			get
			{
				return GetComponent<BuildingStorageMover>() || GetComponent<BuildingMover>() || GetComponent<BuildingMovingSelector>();
			}
		}

		public bool isMoveMode
		{
			get
			{
				return GetComponent<BuildingStorageMover>() || GetComponent<BuildingMover>() || GetComponent<BuildingPlotter>();
			}
		}

		public bool isStorageMode
		{
			get
			{
				return GetComponent<GridManipulators.TemporaryRemover>();
			}
		}

		/// <summary>
		/// The BGMono tween is stopped and the mono reset before the updates are applied.
		/// </summary>
		public void Modify(List<CTuple<BuildingModel, TemporaryBuildingModel>> updates, PriceModel price)
		{
			iTween.StopByName(gameObject, "BGMono");
			OnUpdateBGMono(0f);
			currentUser.Modify(updates, price);
			foreach (var update in updates)
			{
				// HuntUpdate runs at most once, for the first update whose model has hunting set.
				if (update.first.hunting != null)
				{
					currentUser.HuntUpdate(update.first.hunting, update.first);	
					break;
				}
			}
		}

		public void Modify(Building building, Vector2 pos, bool rotate, PriceModel price)
		{
			var model = building.buildingModel;
			var session = this.session;
			var currentUser = this.currentUser;
			var range = model.GetArea(pos, rotate);
			// The moved model is passed as an exception so it does not collide with its own old
			// cells. When the place is not placeable, nothing changes and nothing is reported.
			if (session.IsPlacable(currentUser, range, new List<IBuildingModel> { model }, features, groundInfo, false, false))
			{
				iTween.StopByName(gameObject, "BGMono");
				OnUpdateBGMono(0f);

				currentUser.Modify(model, pos, rotate, price);
                
                if (model.hunting != null)
				{
					currentUser.HuntUpdate(model.hunting, model);
				}
			}
		}

		public void ModifyStorage(BuildingParameterDef building, Vector2 pos, bool rotate)
		{
			// The float casts truncate toward zero, so (3.7, -1.2) becomes (3, -1).
			currentUser.Restore(building, (int)pos.x, (int)pos.y, rotate);
		}

		/// <summary>
		/// Waits one frame at a time until the effect reports completion, then shows the view UI;
		/// GetRate asks for the higher rate while this effect is the state.
		/// </summary>
		public IEnumerator StartInitializeEffect(Action onComplete)
		{
			var effect = StartMode<InitializeEffect>();
			effect.Initialize(onComplete);

			while (!effect.IsComplete)
			{
				yield return new WaitForEndOfFrame();
			}
            GameUI.Instance.View();
		}

		public void StartNormal()
		{
			var viewer = StartMode<GridViewer>();
			// While laying out, the normal viewer shows the edit UI and the message layer mode;
			// otherwise it shows the view UI and the normal layer mode.
			if (Session.current.isLayouting)
			{
				GameUI.Instance.Edit();

				LayerManager.Instance.MessageMode();
			}
			else
			{
				GameUI.Instance.View();

				LayerManager.Instance.NormalMode();
			}
			viewer.Initialize();
			iTween.StopByName(gameObject, "BGMono");
			OnUpdateBGMono(0f);
		}

		public bool IsNormalMode()
		{
			return this.GetCurrentState() is GridViewer;
		}

		/// <summary>
		/// The not-buildable shading shows whenever the self user has an inviolable area, or when
		/// the state is a BuildingManipulator or a subclass of it.
		/// </summary>
		bool ShouldShowNotBuildable()
		{
			if (Session.current.GetInviolableArea(Session.current.self) != null)
			{
				return true;
			}
			return this.GetCurrentState() is BuildingManipulator;
		}

		/// <summary>
		/// Both getters pick the ...2 field in a BuildingManipulator state and the ...1 field
		/// otherwise.
		/// </summary>
		float GetNotBuildableColor()
		{
			return this.GetCurrentState() is BuildingManipulator ? m_notBuildableColor2 : m_notBuildableColor1;
		}

		float GetNotBuildableMono()
		{
			return this.GetCurrentState() is BuildingManipulator ? m_notBuildableMono2 : m_notBuildableMono1;
		}

		public void StartBuyoutView()
		{
			var viewer = StartMode<BuyoutViewer>();
			viewer.Initialize();
			GameUI.Instance.BuyoutView();
		}

		public void StartChatView()
		{
			GameUI.Instance.ChatView();
		}
		public void StartChatViewInPvP()
		{
			GameUI.Instance.ChatViewInPvP();
		}

		public void StartChatViewInResult()
		{
			GameUI.Instance.ChatViewInResult();
		}

		public void StartActiveSkillView(BuildingModel building)
		{
			// The temporary skill is reset before the viewer reads the building.
			building.ResetTemporaryActiveSkill();

			var skill = StartMode<ActiveSkillViewer>();
			skill.SetUp(building);

			Action onCompleteAction = () =>
			{
				// The skill is invoked, and the viewer marked used, only when the viewer's
				// invokeSkill is still false; otherwise completing does nothing, not even a return
				// to normal mode.
				if (!skill.invokeSkill)
				{
					skill.Used();
					building.activeSkill.Invoke(Session.current.user, building);
					StartNormal();
				}
			};

			Action onCancelAction = () =>
			{
				StartNormal();
				// Back in normal mode, the building is selected again a tenth of a second later,
				// through its current view.
				this.InvokeAfterSeconds(0.1f, () => GridInput.Instance.SelectBuilding(this.Retrieve(building)));
			};

			GameUI.Instance.ActiveSkillView(building, onCompleteAction, onCancelAction);
		}

		public void StartExtend()
		{
			StartMode<ExtendEffect>();
		}

		public BuildingSelector StartSelect()
		{
			return StartMode<BuildingSelector>();
		}

		public void StartResult()
		{
			var result = StartMode<ResultViewer>();
			result.Initialize();
			iTween.StopByName(gameObject, "BGMono");
			OnUpdateBGMono(0f);
			GameUI.Instance.ResultView();
		}

		public void StartStaffEffect()
		{
			StartMode<StaffEffect>();
		}

		public void StartPvPStartEffect()
		{
			// Passes false for all five input-mode flags and resets the mono without entering a
			// new grid mode.
			GridInput.Instance.SetMode(false, false, false, false, false);
			iTween.StopByName(gameObject, "BGMono");
			OnUpdateBGMono(0f);
		}

		public void StartEventPanelEffect()
		{
			StartMode<EventPanelEffectViewer>();
		}

		public void StartOverlook(PanelOverlook panel, Action callback)
		{
			var overlook = StartMode<OverlookViewer>();
			overlook.Initialize(panel, callback);
		}

		public void FinishOverlook()
		{
			GetComponent<OverlookViewer>().Finish();
		}

		public void StartSelectMove()
		{
			var mover = StartMode<BuildingMovingSelector>();
			mover.Initialize();
			GameUI.Instance.Modify();
		}

		/// <summary>
		/// The steps shared by the move entry points: stop any BGMono tween, set _GridAlpha to 1,
		/// refresh the shading, set the mono to 1, then switch the UI and layers to plotting.
		/// </summary>
		public void StartMove(Building building, bool isDrag)
		{
			var mover = StartMode<BuildingMover>();
			mover.Initialize(building, isDrag);
			iTween.StopByName(gameObject, "BGMono");
			Shader.SetGlobalFloat("_GridAlpha", 1f);
			UpdateBuildableArea();
			OnUpdateBGMono(1f);
			GameUI.Instance.Modify();
			LayerManager.Instance.PlottingMode();
		}

		/// <summary>
		/// The user's area range is narrowed by And with the inviolable rectangle when one exists.
		/// </summary>
		RectArea GetBuildableRangeForDisplay()
		{
			RectArea ret = SingletonBehaviour<GridFacade>.Instance.currentUser.area.range;
			var inviolableArea = Session.current.GetInviolableArea(Session.current.self);
			if (inviolableArea != null)
			{
				ret = ret.And(inviolableArea.rect);
			}
			return ret;
		}

		/// <summary>
		/// Pushes every shader global for background and buildable shading. StartMode and
		/// OnUpdateBGMono call it, so it runs on each mode change and tween step.
		/// </summary>
		void UpdateBuildableArea()
		{
			var buildableRange = GetBuildableRangeForDisplay();
			Shader.SetGlobalFloat("_BGMono", m_bgMono);

			// When the not-buildable area is not shown, both values are 1.
			var notBuildable = ShouldShowNotBuildable() ? GetNotBuildableColor() : 1;
			Shader.SetGlobalFloat("_NotBuildable", notBuildable);

			var notBuildableMono = ShouldShowNotBuildable() ? GetNotBuildableMono() : 1;
			Shader.SetGlobalFloat("_NotBuildableMono", notBuildableMono);

			// The upper corner gets one added; an area with x 0 and maxX 9 is sent as 0 to 10.
			Shader.SetGlobalVector("_BuildableArea", new Vector4(buildableRange.x, buildableRange.y, buildableRange.maxX + 1, buildableRange.maxY + 1));

			// BG_MONO_ON is set when the not-buildable mono is below 1 or the mono is above 0; for
			// example, a ...Mono2 value of 0.5 in a manipulator state turns it on even with
			// m_bgMono at 0.
			if (notBuildableMono < 1f || m_bgMono > 0f)
			{
				Shader.EnableKeyword("BG_MONO_ON");
			}
			else
			{
				Shader.DisableKeyword("BG_MONO_ON");
			}
			if (m_bgMono > 0f)
			{
				Shader.EnableKeyword("BG_GRID_ON");
			}
			else
			{
				Shader.DisableKeyword("BG_GRID_ON");
			}
			if (ShouldShowNotBuildable())
			{
				Shader.EnableKeyword("BG_BUILDABLE_ON");
			}
			else
			{
				Shader.DisableKeyword("BG_BUILDABLE_ON");
			}

			// The out-of-bounds area always uses the full maxSize, not the narrowed range above.
			SingletonBehaviour<OutOfBounds>.Instance.SetArea(Session.current.self.area.def.maxSize);
		}

		public void StartSimpleMove(Building building, bool isDrag)
		{
			// While laying out, the temporary mover is used instead of the building mover; the
			// remaining steps match StartMove.
			var mover = Session.current.isLayouting ? StartMode<GridManipulators.TemporaryMover>() : StartMode<BuildingMover>();
			mover.Initialize(building, isDrag);
			iTween.StopByName(gameObject, "BGMono");
			Shader.SetGlobalFloat("_GridAlpha", 1f);
			UpdateBuildableArea();
			OnUpdateBGMono(1f);
			GameUI.Instance.Modify();
			LayerManager.Instance.PlottingMode();
		}

		public void StartStorageMode()
		{
			GridManipulators.TemporaryRemover mover = StartMode<GridManipulators.TemporaryRemover>();
			mover.Initialize();
			UpdateBuildableArea();
			OnUpdateBGMono(0f);
		}

		/// <summary>
		/// Public because the BGMono tweens call it by name through "onupdate"; renaming it breaks
		/// those tweens.
		/// </summary>
		public void OnUpdateBGMono(float value)
		{
			m_bgMono = value;
			UpdateBuildableArea();
		}

		public void StartMoveFromTemporaryStorage(BuildingParameterDef building, Action callback, bool isDrag, Vector2 pos)
		{
			var mover = StartMode<GridManipulators.TemporaryStorageMover>();
			// Without a drag the mover is set up without a start position; with a drag, pos is
			// passed on. StartMoveFromStorage follows the same pattern.
			if (!isDrag)
			{
				mover.Initialize(building, callback);
			}
			else
			{
				mover.Initialize(building, pos, callback);
			}
			iTween.StopByName(gameObject, "BGMono");
			Shader.SetGlobalFloat("_GridAlpha", 1f);
			UpdateBuildableArea();
			OnUpdateBGMono(1f);
			GameUI.Instance.Modify();
			LayerManager.Instance.PlottingMode();
		}

		public void StartMoveFromStorage(BuildingParameterDef building, Action callback, bool isDrag, Vector2 pos)
		{
			var mover = StartMode<BuildingStorageMover>();
			if (!isDrag)
			{
				mover.Initialize(building, callback);
			}
			else
			{
				mover.Initialize(building, pos, callback);
			}
			iTween.StopByName(gameObject, "BGMono");
			Shader.SetGlobalFloat("_GridAlpha", 1f);
			UpdateBuildableArea();
			OnUpdateBGMono(1f);
			GameUI.Instance.Modify();
			LayerManager.Instance.PlottingMode();
		}

		public void PrepareStartPlot(IBuildingStoreItem building, int level, Action<Vector2, bool, bool> callback)
		{
			var effect = StartMode<BuildingBuyEffect>();
			effect.Initialize(building, level, callback);
			iTween.StopByName(gameObject, "BGMono");
			Shader.SetGlobalFloat("_GridAlpha", 1f);
			UpdateBuildableArea();
			// After a one-second delay, the mono fades from 0 to 1 over half a second. The name
			// lets later StopByName calls cancel it.
			iTween.ValueTo(gameObject, iTween.Hash(
				"name", "BGMono",
				"from", 0f,
				"to", 1f,
				"time", 0.5f,
				"delay", 1f,
				"easetype", iTween.EaseType.easeInOutQuad,
				"onupdate", "OnUpdateBGMono"
				));
		
			GameUI.Instance.Plot();
		}

		public void OnPlotterAttept(bool canPlaceContinuously)
		{
			// The fade back to 0 runs only when placement cannot continue; it lasts 0.24 seconds
			// after a 0.25-second delay.
			if (!canPlaceContinuously)
			{

				iTween.StopByName(gameObject, "BGMono");
				Shader.SetGlobalFloat("_GridAlpha", 1f);
				UpdateBuildableArea();
				iTween.ValueTo(gameObject, iTween.Hash(
					"name", "BGMono",
					"from", 1f,
					"to", 0f,
					"time", 0.24f,
					"delay", 0.25f,
					"easetype", iTween.EaseType.easeInOutQuad,
					"onupdate", "OnUpdateBGMono"
					));
			}
		}

		public void StartPlot(IBuildingStoreItem store, Action<Vector2, bool, bool> callback,
			TemporaryBuildingModel model, Building tempBuilding, FieldRange tempGround, bool grabbing, Vector3 grabOffset)
		{
			var plotter = StartMode<BuildingPlotter>();
			// The callback is attached to the plotter's OnComplete before Initialize runs.
			plotter.OnComplete += callback;
			plotter.Initialize(store, model, tempBuilding, tempGround, grabbing, grabOffset);

			GameUI.Instance.Plot();
		}

		public FieldRange CreateBuildingGround(IBuildingModel model, Transform parent = null)
		{
			var range = UnityUtils.Instantiate(m_buildingRegionPrefab);
			range.Initialize(this, model, parent);
			return range;
		}
		public FieldRange CreateFieldRange(Vector2 pos, Vector2 shape)
		{
			var range = UnityUtils.Instantiate(m_buildingRegionPrefab);
			range.InitializeWithoutBuilding(pos, shape);
			return range;
		}

		/// <summary>
		/// Unlike the two-argument overload, it uses the field-region prefab and enters the
		/// range-selector mode, which tests candidate rectangles with isPlacable.
		/// </summary>
		public GridRangeSelector CreateFieldRange(Vector2 pos, Vector2 shape, Func<RectArea, bool> isPlacable)
		{
			var range = UnityUtils.Instantiate(m_fieldRegionPrefab);
			range.InitializeWithoutBuilding(pos, shape);
			var selector = StartMode<GridRangeSelector>();
			selector.Initalize(range, isPlacable);

			return selector;
		}

		public FieldRange CreateFieldRangeEffect(Vector2 pos, Vector2 shape)
		{
			var range = UnityUtils.Instantiate(m_buildingRegionPrefab);
			range.InitializeWithoutBuilding(pos, shape);
			return range;
		}

		/// <summary>
		/// True when any neighbouring cell holds a road or a bridge; a null model gives false.
		/// </summary>
		public bool isConnectedRoad(IBuildingModel building)
		{
			if (building == null)
			{
				return false;
			}
			return building.GetArea().GetNeighboringPositions()
				.Select(x => currentUser.buildings.GetAt(x))
				.Where(x => x != null)
				.Any(x => x.isRoad || x.isBridge);
		}

		T StartMode<T>() where T : GridManipulator, new()
		{
			// Every grid mode is entered here, and the shader globals are refreshed right after,
			// so each mode change updates the shading.
			T manipulator = this.State<GridFacade>().Enter<T>();
			UpdateBuildableArea();
			return manipulator;
		}

		/// <summary>
		/// Both overloads check for the current user, with this grid's features and ground
		/// provider.
		/// </summary>
		public CheckPlacableResult IsPlacable(RectArea area, IEnumerable<IBuildingModel> excepts, bool fromStorage = false, bool onlyCollision = false)
		{
			return session.IsPlacable(currentUser, area, excepts, features, groundInfo, fromStorage, onlyCollision);
		}

		public CheckPlacableResult IsPlacable(IBuildingModel building, IEnumerable<IBuildingModel> excepts, bool fromStorage)
		{
			return session.IsPlacable(currentUser, building.GetArea(), excepts, features, groundInfo, fromStorage);
		}

		public CheckPlacableResult IsRemovable(Building building)
		{
			return session.buildings.IsRemovable(building.model);
		}

		public void Extend(RectArea range)
		{
			currentUser.Extend(range);
		}

		public global::Grid GetGrid(int x, int y)
		{
			var grid = new global::Grid();
			grid.X = x;
			grid.Y = y;
			// The world position of the cell, with the building layer's offset added.
			grid.Position = GridToWorld(new Vector2(x, y)) + GridLayer.BUILDING.ToVector();
			return grid;
		}

		public bool IsRoad(int x, int y)
		{
			return session.buildings.IsKindOfRoad(new Vector2(x, y));
		}

		/// <summary>
		/// Disposes the line drawer and the marker controller added in Awake.
		/// </summary>
		void OnDestroy()
		{
			m_fieldsDrawer.Dispose();
			markerController.Dispose();
		}

		void HandleBuildingsEvent(Buildings.Event evt)
		{
			var handlers = gameObject.GetComponents<BuildingsEventHandler>();
			foreach (var handler in handlers)
			{
				handler.HandleEvent(evt);
			}
		}

		void HandleUserEvent(UserModel.Event evt)
		{
			var handlers = gameObject.GetComponents<UserEventHandler>();
			foreach (var handler in handlers)
			{
				handler.HandleEvent(evt);
			}

			InvokeDecorators();
		}

		/// <summary>
		/// Other users' events refresh the decorators first, and only handlers with handleAllUsers
		/// set receive them.
		/// </summary>
		void HandleOtherUserEvent(UserModel.Event evt)
		{
			InvokeDecorators();
			var handlers = gameObject.GetComponents<UserEventHandler>();
			foreach (var handler in handlers)
			{
				if (handler.handleAllUsers)
				{
					handler.HandleEvent(evt);
				}
			}
		}

		void HandleMonsterEvent(Happenings.MonsterEvent evt)
		{
			switch (evt.type)
			{
				case Happenings.MonsterEventType.CREATE:
					{
						monsters.Add(CreateMonster(evt.model));
					}
					break;
				case Happenings.MonsterEventType.DELETE:
					{
						// Linear scan; a DELETE for an unknown model is ignored.
						var monster = monsters.Where(x => x.monster == evt.model).FirstOrDefault();
						if (monster != null)
						{
							monsters.Remove(monster);
							Destroy(monster.gameObject);
						}
					}
					break;
			}
		}

		void HandleItemOnEvent(Items.Event evt)
		{
			var handlers = gameObject.GetComponents<ItemEventHandler>();
			foreach (var handler in handlers)
			{
				handler.HandleEvent(evt);
			}
		}

		void HandleAreaAbilityOnEvent(AreaAbilities.Event evt)
		{
			var handlers = gameObject.GetComponents<AreaAbilityEventHandler>();
			foreach (var handler in handlers)
			{
				handler.HandleEvent(evt);
			}
		}

		public void HandleMobOnEvent(MobController.MobEvent obj)
		{
			session.user.missions.HandleMobEvent(obj);
		}

		public void Invalidate()
		{
			// Deactivates the camera object and locks the UI and grid input; Validate undoes each
			// step.
			SingletonBehaviour<GridCamera>.Instance.gameObject.SetActive(false);
			GameUI.Instance.Lock();
			SingletonBehaviour<GridInput>.Instance.Lock();
		}

		public void Validate()
		{
			SingletonBehaviour<GridCamera>.Instance.gameObject.SetActive(true);
			GameUI.Instance.Unlock();
			SingletonBehaviour<GridInput>.Instance.Unlock();
		}

		public void PlayGoldUseEffect(Building targetBuilding)
		{
			PlayBuildingEffect("CB_UI_FX_Diamond01_A_001", targetBuilding);
		}

		public void PlayBuildingEffect(string effectName, Building targetBuilding)
		{
			// Loads "Effects/" plus the name and attaches the object to the building's balloon
			// root with a reset local transform; nothing here destroys it.
			var go = (GameObject)GameObject.Instantiate(Resources.Load("Effects/" + effectName));
			go.transform.parent = targetBuilding.balloonRoot;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}

		void OnEnterState()
		{
			if (LODManager.Instance.isLowerDevice)
			{
			}
		}

		public bool IsPlacableForAnimal(Vector2 gridPos, bool inWater)
		{
			// Moves to the cell centre, so grid (3, 4) is tested at (3.5, 4.5).
			gridPos += new Vector2(1f, 1f) * 0.5f;
			if (!session.self.area.def.maxSize.Contains(gridPos))
			{
				return false;
			}

			var buildings = session.buildings;
			var targetBuilding = buildings.GetAt(gridPos);

			var isRiver = session.buildings.groundInfo != null && session.buildings.groundInfo.GetAt(gridPos) == GroundType.RIVER;
			var isEmpty = targetBuilding == null;
			var isRoadOrBridge = targetBuilding != null && (targetBuilding.IsRoad() || targetBuilding.IsBridge());

			// Water animals need an empty river cell. Land animals on a river cell need a road or
			// bridge, and on other cells need an empty cell or a road or bridge.
			return inWater ? isRiver && isEmpty : isRiver ? isRoadOrBridge : isEmpty || isRoadOrBridge;
		}

		public Vector2 GetPlacablePositionForAnimal(bool inWater)
		{
			var range = session.self.area.def.maxSize;
			// Tries up to 100 random points inside maxSize.
			for (int t = 0; t < 100; ++t)
			{
				var x = UnityEngine.Random.Range(range.x, range.maxX);
				var y = UnityEngine.Random.Range(range.y, range.maxY);
				var pos = new Vector2(x, y);
				if (IsPlacableForAnimal(pos, inWater))
				{
					return pos;
				}
			}
			// When no try succeeds, the left edge is used with a random y, without a placement
			// check.
			return new Vector2(range.x, UnityEngine.Random.Range(range.y, range.maxY));
		}

		public bool IsPlacableForAnimalEvent(Vector2 gridPos, bool inWater)
		{
			gridPos += new Vector2(1f, 1f) * 0.5f;
			if (!session.self.area.def.maxSize.Contains(gridPos))
			{
				return false;
			}

			var buildings = session.buildings;
			var targetBuilding = buildings.GetAt(gridPos);

			// The same rules as IsPlacableForAnimal, but sea ground is tested, with true passed to
			// GetAt.
			var isSea = session.buildings.groundInfo != null && session.buildings.groundInfo.GetAt(gridPos, true) == GroundType.SEA;
			var isEmpty = targetBuilding == null;
			var isRoadOrBridge = targetBuilding != null && (targetBuilding.IsRoad() || targetBuilding.IsBridge());

			return inWater ? isSea && isEmpty : isSea ? isRoadOrBridge : isEmpty || isRoadOrBridge;
		}

		public Vector2 GetPlacablePositionForAnimalEvent()
		{
			var range = session.self.area.def.maxSize;
			for (int t = 0; t < 100; ++t)
			{
				var x = UnityEngine.Random.Range(range.x, range.maxX);
				var y = UnityEngine.Random.Range(range.y, range.maxY);
				var pos = new Vector2(x, y);
				// Always asks for an in-water place.
				if (IsPlacableForAnimalEvent(pos, true))
				{
					return pos;
				}
			}
			// When no try succeeds, the origin is returned without a check.
			return Vector2.zero;
		}

		// 攻撃対象が配置可能か調べ、不可能だったら近くの配置可能を返す
		public Vector2? GetPlacablePosForAttacker(Vector2 gridPos)
		{
			if (IsPlacableForAnimal(gridPos, false))
			{
				return gridPos;
			}

			// Scans the 3-by-3 block centred on gridPos, in RectArea's enumeration order, and
			// returns the first placeable cell; null when there is none.
			var range = new RectArea(gridPos - Vector2.one, Vector2.one * 3);
			foreach (var pos in range)
			{
				if (IsPlacableForAnimal(pos, false))
				{
					return pos;
				}
			}

			return null;
		}

		// 攻撃対象の建築物をすこし暗くする演出を開始する
		public void StartShowAttackableBuilding()
		{
			OnUpdateBGMono(1f);
			// Back-building views are applied again after the mono changes.
			SingletonBehaviour<BackBuildingViewManager>.Instance.ApplyAll();
		}

		// 攻撃対象の建築物をすこし暗くする演出を終了する
		public void FinishShowAttackableBuilding()
		{
			OnUpdateBGMono(0f);
			SingletonBehaviour<BackBuildingViewManager>.Instance.ApplyAll();
		}

		public void SimpleEffect(SkillInvokeContext context)
		{
			StartCoroutine(_SimpleEffect(context));
		}

		/// <summary>
		/// Plays a skill's effect straight on the grid. Effects are played first, then an optional
		/// coin reward is shown and awaited, and OnComplete runs once at the end.
		/// </summary>
		IEnumerator _SimpleEffect(SkillInvokeContext context)
		{
			// 一旦リスト生成
			context.OnPrepare();
			Building building = Retrieve(context.invokeBuilding);
			// With no targets, the effect plays on the invoking building.
			if (context.targetBuildings.IsNullOrEmpty())
			{
				PlayGoldUseEffect(building);
			}
			else
			{
				// The camera goes to the first target only when there is no coin reward; with a
				// reward, it moves to the invoking building below instead.
				if (context.coinReward == null)
				{
					SingletonBehaviour<GridCamera>.Instance.MoveToGrid(context.targetBuildings.First().pos);
				}

				foreach (var targetModel in context.targetBuildings)
				{
					Building targetBuilding = this.Retrieve(targetModel);
					PlayGoldUseEffect(targetBuilding);
				}
			}

			if (context.coinReward != null)
			{
				SingletonBehaviour<GridCamera>.Instance.MoveToGrid(context.invokeBuilding.pos);
				// コインエフェクト
				bool coinOk = false;

				// コイン中のチェック
				var coinEffect = ((GameObject)Instantiate(Resources.Load("Effects/StaffEffectTotalCollectCoin"))).
						GetComponent<StaffEffectTotalCollectCoin>();
				// The amount comes from the reward for the owner of the invoking building's view;
				// the callback sets coinOk to end the wait below.
				coinEffect.Setup(building, GameUI.Instance.transform, context.coinReward, context.coinReward.GetAmount(building.SearchOwnerUserModel()), () => { coinOk = true; });

				// コインアクティブの音
				Singleton<SoundManager>.I.PlaySE("022_tap_coin_get");
				coinEffect.gameObject.SetActive(true);

				// 建築物エフェクト
				var go = (GameObject)Instantiate(Resources.Load("Effects/SkillFX_Coin02"));
				go.transform.parent = building.balloonRoot.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;

				// Waits one frame at a time until the coin effect calls back, then destroys it.
				while (!coinOk)
				{
					yield return new WaitForEndOfFrame();
				}

				Destroy(coinEffect.gameObject);
			}
			// Runs in both branches, after the coin wait when there is a reward.
			context.OnComplete();
			yield break;
		}
	}
}
