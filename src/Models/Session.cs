/*
 * Holds the state of one play session of the city game, built from a login model, and drives it on
 * every tick. The login constructor copies the login's users, areas, buildings, event panels and
 * flags. It also picks an action dispatcher and an executor by login kind and makes itself the
 * static current session. Initialize must run afterwards: it hooks the network and API callbacks,
 * initializes users and buildings, places the surprise and builds the calculator chain. OnTick
 * advances users, buildings, calculators and the executor, then drains the messages and actions
 * that network callbacks queued. Dispose unhooks those callbacks and destroys the visitor and
 * surprise objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

using UnityEngine;

namespace President.Models {

/// <summary>
/// The ILockable locker is labelled "Tick"; while it is locked, OnTick returns at once and nothing
/// in the session advances.
/// </summary>
public class Session : ILockable {
	/// <summary>
	/// The payload depends on the type: the user for START_EVENT_PANEL, the EventPanelEventParam
	/// for EFFECT_EVENT_PANEL, the hunt (possibly null) for SET_HUNT, the PvpEventContext for
	/// PVP_SKILL_EVENT, and null for FINISH_PREPARING.
	/// </summary>
	public class Event {
		public EventType type;
		public object param;

		public Event(EventType type, object param = null) {
			this.type = type;
			this.param = param;
		}
	}

	public enum EventType {
		FINISH_PREPARING,		// 20160105: 準備完了
		START_EVENT_PANEL,		// 20160516: イベントパネル開始
		EFFECT_EVENT_PANEL,		// 20160516: イベントパネル実行
		SET_HUNT,				// 20161028: 狩り出現
		PVP_SKILL_EVENT,		// 20161101: PVPスキル発動
	}
	/// <summary>
	/// Raised only through Emit, which wraps the type and payload in an Event and calls the
	/// handlers with SafeInvoke.
	/// </summary>
	public event Action<Event> OnEvent;

	protected List<EventPanel> m_eventPanels;
	/// <summary>
	/// When the login carried no event panel data the field stays null, and each read returns a new
	/// empty list, so adding to or removing from that result changes nothing the session holds.
	/// </summary>
	public List<EventPanel> eventPanels => m_eventPanels != null ? m_eventPanels : new List<EventPanel>();

	protected List<EventPanelSetting> m_eventPanelSettings;
	protected DateTime m_lastEventPanelTime;
	protected List<DateTime> m_supplyTimeList;
	/// <summary>
	/// Pseudo logins never invoke panels automatically; every other login defers to
	/// CanInvokeEventPanel at the provider's current time.
	/// </summary>
	public bool canInvokeEventPanelsAutomatically {
		get { return !(sourceLoginModel is PseudoLoginModel) && CanInvokeEventPanel(TimeProvider.time); }
	}
	/// <summary>
	/// Before version 2 compatibility this always allows a panel. From version 2 on, it blocks
	/// until the interval of the setting in force at the last panel time has passed since that
	/// time. It also blocks within a minute either side of any supply storage time: a supply at
	/// 12:00 blocks any now strictly between 11:59 and 12:01.
	/// </summary>
	protected bool CanInvokeEventPanel(DateTime now) {
		if (VersionContext.IsCompatibleWith(2)) {
			var setting = GetEventPanelSetting(m_lastEventPanelTime);
			if (now < m_lastEventPanelTime + setting.interval) {
				return false;
			}
			foreach (var s in m_supplyTimeList) {
				if (s.AddMinutes(-1) < now && now < s.AddMinutes(1)) {
					return false;
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Settings are read as consecutive spans laid end to end from the area's start. A time before
	/// the start, or an empty setting list, gives the null setting; a time past every span gives
	/// the last setting.
	/// </summary>
	protected EventPanelSetting GetEventPanelSetting(DateTime time) {
		var areaStart = areaSetting.startAt;
		if (time < areaStart || m_eventPanelSettings.Count == 0) {
			return EventPanelSetting.nullSetting;
		}
		// Both bounds are inclusive, so a boundary belongs to the earlier span. With a start of
		// 10:00 and spans of 1h and 2h, 10:30 and 11:00 both pick the first setting and 12:00
		// picks the second. 14:00 falls past both spans and ends at LastOrDefault.
		foreach (var setting in m_eventPanelSettings) {
			if (areaStart <= time && time <= areaStart + setting.span) {
				return setting;
			}
			areaStart += setting.span;
		}
		return m_eventPanelSettings.LastOrDefault();
	}

	/// <summary>
	/// Lazily yields the first panel of each runtime type in list order. Coin increase and coin
	/// decrease panels also yield one more panel for each distinct value. For [Inc 5, Inc 5, Inc
	/// 10, Dec 3, X, X] this yields Inc 5, Inc 10, Dec 3, X. The hash sets are rebuilt on every
	/// enumeration.
	/// </summary>
	public IEnumerable<EventPanel> GetTypeUniqueEventPanels() {
		var returnedTypes = new HashSet<Type>();
		var incValues = new HashSet<int>();
		var decValues = new HashSet<int>();

		foreach (var evt in eventPanels) {
			var type = evt.GetType();
			if (!returnedTypes.Contains(type)) {
				returnedTypes.Add(type);
				if (type == typeof(CoinIncreaseEventPanel)) {
					incValues.Add(evt.value);
				} else if (type == typeof(CoinDecreaseEventPanel)) {
					decValues.Add(evt.value);
				}
				yield return evt;
			} else {
				if (type == typeof(CoinIncreaseEventPanel)) {
					if (!incValues.Contains(evt.value)) {
						incValues.Add(evt.value);
						yield return evt;
					}
				} else if (type == typeof(CoinDecreaseEventPanel)) {
					if (!decValues.Contains(evt.value)) {
						decValues.Add(evt.value);
						yield return evt;
					}
				}
			}
		}
	}

	// 開始時
	public void StartEventPanel(UserModel user, bool emit = true) {
		// With emit false, starting a panel has no effect at all; it only announces the user to
		// OnEvent listeners.
		if (emit) {
			Emit(EventType.START_EVENT_PANEL, user);
		}
	}

	// 効果発揮時
	public void ConsumeEventPanel(EventPanelEventParam param, bool emit = true) {
		// The time is recorded even when the param holds no panel, so the interval checked by
		// CanInvokeEventPanel restarts from now in either case.
		m_lastEventPanelTime = TimeProvider.time;

		if (param.eventPanel != null) {
			if (emit) {
				Emit(EventType.EFFECT_EVENT_PANEL, param);
			}
			// Removal follows the emit, so handlers of EFFECT_EVENT_PANEL still find the panel in
			// the list.
			eventPanels.Remove(param.eventPanel);
		}
	}

	/// <summary>
	/// The label is mapped to a panel class through SubClassTable, and one panel of exactly that
	/// class is drawn by rates. A panel that targets buildings also needs one of the user's own
	/// buildings it can affect. The method yields at most one action and yields nothing when either
	/// choice comes back empty.
	/// </summary>
	public IEnumerable<PresidentAction> InvokeEventPanel(UserModel user, EventPanelType label) {
		var type = SubClassTable.GetClass(typeof(EventPanelType), label);
		var evt = m_eventPanels.Where(x => x.GetType() == type).ChooseByRates(true);
		if (evt == null) {
			yield break;
		}

		BuildingModel building = null;
		if (evt.targetObject == EventPanel.TargetObject.BUILDING) {
			building = user.buildings.Own(user).Where(x => evt.CanEffectTo(x)).Choose();
			if (building == null) {
				yield break;
			}
		}
		yield return evt.Take(user, building);
	}

	/// <summary>
	/// Yields at most one EventPanelStart. It stops when automatic invocation is not allowed, while
	/// the effect controller is still playing, or when the rate draw misses. The draw uses
	/// ChooseByEveryRate under version 2 and ChooseByRates otherwise. The drawn panel itself is
	/// discarded; only whether the draw returned something counts, and HasValidEventPanel then
	/// decides.
	/// </summary>
	public IEnumerable<PresidentAction> LotteryEventPanel() {
		if (!canInvokeEventPanelsAutomatically) {
			yield break;
		}

		if (SingletonBehaviour<Grid.EventPanelEffectController>.Instance.isPlaying) {
			yield break;
		}

		if (VersionContext.IsCompatibleWith(2)) {
			if (m_eventPanels.ChooseByEveryRate() == null) {
				yield break;
			}
		} else {
			if (m_eventPanels.ChooseByRates(true) == null) {
				yield break;
			}
		}

		if (HasValidEventPanel()) {
			yield return new EventPanelStart();
		}
	}

	/// <summary>
	/// Any panel that does not target a building makes this true at once. Otherwise the method
	/// looks for a building-targeting panel that can affect some session building. An empty panel
	/// list returns false.
	/// </summary>
	public bool HasValidEventPanel() {
		foreach (var evt in m_eventPanels) {
			if (evt.targetObject != EventPanel.TargetObject.BUILDING) {
				return true;
			}
		}

		foreach (var evt in m_eventPanels) {
			if (buildings.Any(x => evt.CanEffectTo(x))) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The version decides the draw: weighted for version 2 compatibility, plain Choose for older
	/// versions. The fallbacks are the same in both.
	/// </summary>
	public PresidentAction ChooseEventPanel() {
		if (VersionContext.IsCompatibleWith(2)) {
			return ChooseEventPanelV2();
		}
		return ChooseEventPanelV1();
	}

	/// <summary>
	/// An empty list gives null. A panel whose target user is ALL gets a random non-null user of
	/// the current session; any other panel leaves the user null. A building panel first tries that
	/// user's own affectable buildings. Failing that, it takes any affectable building and adopts
	/// its owner, returning null if the owner cannot be resolved. With no building at all it falls
	/// back to a weighted draw among coin panels, with the building left null.
	/// </summary>
	public PresidentAction ChooseEventPanelV2() {
		var evts = m_eventPanels;
		if (evts.Count == 0) {
			return null;
		}

		var chooseEvent = evts.ChooseByWeights();
		UserModel user = null;
		if (chooseEvent.targetUser == EventPanel.TargetUser.ALL) {
			user = current.allUsers.NotNull().Choose();
		}

		BuildingModel building = null;
		if (chooseEvent.targetObject == EventPanel.TargetObject.BUILDING) {
			building = buildings.Own(user).Where(x => chooseEvent.CanEffectTo(x)).Choose();
			if (building == null) {
				building = buildings.Where(x => chooseEvent.CanEffectTo(x)).Choose();
				if (building != null) {
					// The owner is resolved through this session, and the action will run for that
					// owner instead of the randomly chosen user.
					user = building.user.GetValue(this);
					if (user == null) {
						return null;
					}
				} else {
					// The fallback replaces the chosen panel, so the action comes from a coin
					// panel while user keeps whatever the ALL-target step set.
					chooseEvent = evts.Where(x => x.targetObject == EventPanel.TargetObject.COIN).ChooseByWeights();
					if (chooseEvent == null) {
						return null;
					}
				}
			}
		}
		return chooseEvent.Take(user, building);
	}

	/// <summary>
	/// Same flow as ChooseEventPanelV2, except that each draw uses Choose instead of
	/// ChooseByWeights, both for the first panel and for the coin fallback.
	/// </summary>
	public PresidentAction ChooseEventPanelV1() {
		var evts = m_eventPanels;
		if (evts.Count == 0) {
			return null;
		}

		var chooseEvent = evts.Choose();
		UserModel user = null;
		if (chooseEvent.targetUser == EventPanel.TargetUser.ALL) {
			user = current.allUsers.NotNull().Choose();
		}

		BuildingModel building = null;
		if (chooseEvent.targetObject == EventPanel.TargetObject.BUILDING) {
			building = buildings.Own(user).Where(x => chooseEvent.CanEffectTo(x)).Choose();
			if (building == null) {
				building = buildings.Where(x => chooseEvent.CanEffectTo(x)).Choose();
				if (building != null) {
					user = building.user.GetValue(this);
					if (user == null) {
						return null;
					}
				} else {
					chooseEvent = evts.Where(x => x.targetObject == EventPanel.TargetObject.COIN).Choose();
					if (chooseEvent == null) {
						return null;
					}
				}
			}
		}
		return chooseEvent.Take(user, building);
	}

	/// <summary>
	/// Only announces the context to OnEvent listeners as PVP_SKILL_EVENT; no session state
	/// changes.
	/// </summary>
	public void PvpEventStart(PvpEventContext context) {
		Emit(EventType.PVP_SKILL_EVENT, context);
	}

	protected void Emit(EventType type, object param = null) {
		OnEvent.SafeInvoke(new Event(type, param));
	}

	/// <summary>
	/// Starts as an empty session from the parameterless constructor. The user-and-buildings
	/// constructor and the login constructor each replace it with the new instance.
	/// </summary>
	static Session s_current = new Session();

	public static Session current {
		get {
			return s_current;
		}
		private set {
			s_current = value;
		}
	}

	public bool disposed { get; private set; }

	/// <summary>
	/// The locker is reachable only through the ILockable interface; OnTick reads the field
	/// directly.
	/// </summary>
	Locker ILockable.locker => m_locker;
	protected Locker m_locker = new Locker().SetLabel("Tick");

	protected Stack<PresidentExecutor> m_executors = new Stack<PresidentExecutor>();
	UserModel m_user;
	UserModel m_self;
	Areas m_areas;
	AreaSettingModel m_areaSetting;
	Buildings m_buildings;
	Missions m_missions;
	List<Def<Models.Defs.SceneDef>.Ref> m_scenes;
	Buyouts m_buyouts;
	SurpriseModel m_surprise;
	Grid.SurpriseBase m_surpriseObject;
	InsufficientResources m_insufficients;
	Attackers m_attackers = new Attackers();
	protected Minings m_minings;
	protected Fishings m_fishings;
	protected Remodels m_remodels;
	protected Stations m_stations;
	/// <summary>
	/// Each instance draws its own random key from a fresh System.Random at construction.
	/// </summary>
	public int key = new System.Random().Next();

	protected List<BuildingLaboModel> m_labos = new List<BuildingLaboModel>();
	protected List<DevelopBuildingModel> m_developBuildongs = new List<DevelopBuildingModel>();
	protected Dictionary<string, List<DevelopBuildingModel>> m_developBuildongsDic = new Dictionary<string, List<DevelopBuildingModel>>();
	protected Dictionary<string, bool>  m_isDevelopBuildongsLoadedDic = new Dictionary<string, bool>();
	protected List<RecycleModel> m_recycles = new List<RecycleModel>();
	protected List<EvolutionModel> m_evolutions = new List<EvolutionModel>();

	string m_cityRegion = string.Empty;
	List<AreaModel> m_resultUsers = new List<AreaModel>();
	List<UserModel> m_otherUsers;

	public int actionCount;

	/// <summary>
	/// Leaves every model field at its default; isPreparing stays true until FinishPreparing runs.
	/// </summary>
	public Session() {
		isPreparing = true;
	}

	/// <summary>
	/// Builds a minimal session around one user and a building set and registers it as the current
	/// session. The user and self are the same model, so isMyCity holds.
	/// </summary>
	public Session(UserModel user, Buildings buildings) {
		isPreparing = true;
		Session.current = this;

		m_user = user;
		m_self = user;
		// The user's area, the area setting, the insufficients and the other users as a login
		// gives them by default, so Initialize finds each.
		m_areas = new Areas();
		AreaModel area = new AreaModel(Def<AreaDef>.Get(1), 10);
		((IHashSettable)area).SetHash(user.currentAreaHash);
		m_areas.Add(area);
		m_areaSetting = new AreaSettingModel();
		m_buildings = buildings;
		m_insufficients = new InsufficientResources();
		m_otherUsers = new List<UserModel>();
	}

	private static readonly Logger logger = new Logger("president.models.session");
	/// <summary>
	/// Session.current is set before the executor and dispatcher are created, and before creation
	/// handlers run, so anything they reach through the static current session already sees this
	/// instance.
	/// </summary>
	public Session(LoginModel login) {
		isPreparing = true;
		sourceLoginModel = login;
		Session.current = this;

		// Copies the login's finished state; this stays separate from isFinished, which only
		// Finish sets.
		alreadyFinished = login.finished;

		m_user = login.user;
		m_self = login.self;
		m_areas = login.areas;
		m_buildings = login.buildings;
		m_attackers = login.attackers;
		// Pseudo and multi logins pass true to RequireFreeAreas; every other login passes false.
		m_buildings.RequireFreeAreas(login is PseudoLoginModel || login is MultiLoginModel);
		m_surprise = login.surprise;
		m_missions = login.missions;
		m_scenes = login.scenes;
		m_abilities = login.areaAbilities;
		areaGrowings = login.areaGrowings;
		m_areaSetting = login.areaSetting;
		m_buyouts = login.buyouts;
		m_screenEffect = login.self.screenEffect;
		m_peopleRanking = login.self.peopleRanking;
		m_peopleRank = login.self.peopleRank;
		m_changeNameGold = login.self.changeNameGold;
		m_changeNameFreeCount = login.self.changeNameFreeCount;
		isExecuteUpdatePeople = login.self.executeUpdatePeople;
		developLaboParamIds = login.developLaboParamIds;
		recycleLaboParamIds = login.recycleLaboParamIds;

		// Without event panel data, all four event panel fields stay null.
		if (login.eventPanel != null) {
			m_eventPanels = login.eventPanel.eventPanels;
			m_eventPanelSettings = login.eventPanel.eventPanelSettings;
			m_lastEventPanelTime = login.eventPanel.lastEventPanelTime;
			m_supplyTimeList = login.eventPanel.supplyStorageTimeList;
		}
		m_otherUsers = login.otherUsers;
		instructions = login.instructions;
		happeningMaxNum = login.happeningMaxNum;
		happeningCoefficient = login.happeningCoefficient;
		m_insufficients = login.insufficients;
		lockUIs = login.lockUIs;
		m_chanceEvents = login.chanceEvents;

		m_reservedHappenings = login.reservedHappening;
		m_happenings = login.happenings;

		m_minings = login.minings;
		m_fishings = login.fishings;
		m_remodels = login.remodels;
		m_stations = login.stations;

		trackers = new List<ITracker>();
		// Only single logins get deck and layout trackers and the share reward model; every other
		// login keeps an empty tracker list.
		if (login is SingleLoginModel) {
			trackers.Add(new DeckTracker(m_user));
			trackers.Add(new LayoutTracker(m_user));
			shareScreenShotModel = (login as SingleLoginModel).shareRewardModel;
		}
		if (login is FriendLoginModel) {
			isFriendView = true;
			isHelpable = (login as FriendLoginModel).isBuildingBoost;
		}
		// An official city is also treated as a friend view, so friend-view branches in
		// GetCalculators, Initialize and Dispose apply to it as well.
		if (login is OfficialCityLoginModel) {
			isFriendView = true;
			isOfficialCity = true;
		}

		if (login is BetMultiLoginModel) {
			isBet = true;
			m_betInfo = (login as BetMultiLoginModel).betInfo;
		}

		notice = login.notice;
		hasExchangeRequest = login.hasExchangeRequest;
		isMulti = login.isMulti;
		inviolableAreas = login.inviolableAreas;
		isPseudo = login.isPseudo;

		// Multi logins get an ActionDispatcher and all others a WeakActionDispatcher, both built
		// with the login version. The dispatcher has to exist before Push, which subscribes the
		// executor to it.
		m_dispatcher = isMulti ? new Networking.ActionDispatcher(this, login.version) : new Networking.WeakActionDispatcher(this, login.version);
		// Whenever the dispatcher raises OnRequest, a reload is requested through
		// RequestReloadAction.
		m_dispatcher.OnRequest += RequestReloadAction;
		PresidentExecutor executor = CreateExecutor(login);
		Push(executor);
		// User, building and storage events each purge the calculator's cached results through the
		// Handle methods below.
		m_self.OnEvent += HandleUser;
		m_buildings.OnEvent += HandleBuilding;
		m_user.storageBuildings.OnEvent += HandleStorage;
		chatMessages = login.chatMessages;

		// The compatibility version is updated before the defs reload and before the hunt check
		// just below, which both depend on VersionContext.
		VersionContext.Update(login.compatibleVersion);

		App.DefManager.Reload();
		// The scale is the reciprocal of the area's time scale: a timeScale of 2 gives 0.5.
		ScalableTimeSpan.SetScale(1 / m_areaSetting.timeScale);
		// The hunt is only held as reserved here; SetHunt applies a hunt later, once the
		// multiplayer manager is ready.
		if (VersionContext.IsCompatibleWith(App.VersionNumber.AddHunt)) {
			reservedHunt = login.hunt;
			if (reservedHunt != null) {
				reservedHunt.SetSession(this);
			}
		}
		// events is never null after this, so restaurantEvent, showEventShop and showEnvetCategory
		// can call GetCurrentEvents safely.
		events = login.events != null ? login.events : new Events();
		// Buildings and then missions get OnSessionCreate after most session state is filled in.
		foreach (var handler in creationHandlers) {
			handler.OnSessionCreate();
		}

		// The self visitor is assigned inside the creation callback and hidden there, so
		// selfVisitor stays null until that callback runs.
		if (m_self != null && m_self.passport != null) {
			Grid.Visitor.Create(m_self.passport, (v, holder, e) => {
				selfVisitor = v;
				selfVisitor.model = new VisitorModel(
					m_self.name,
					m_self.id,
					m_self.passport.passportId,
					m_self.passport.variationNum,
					m_self.rating,
					m_self.level.id,
					m_self.follow,
					m_self.follower,
					false
				);
				selfVisitor.gameObject.SetActive(false);
			});
		}
		// One hidden visitor is created per other user and added to m_otherVisitors right away,
		// with the model attached after creation.
		foreach (var user in m_otherUsers) {
			var u = user;
			var p = u.passport;
			var visitor = Grid.Visitor.Create(p, (vv, holder, e) => {
				vv.gameObject.SetActive(false);
			});
			m_otherVisitors.Add(visitor);

			visitor.model = new VisitorModel(u);
		}
		teams = login.teams;
		reservations = login.reservations;

		lastProgressAt = login.lastProgressAt;

		// multiAreaId and the team PvP help path are only set when the session is multi and the
		// login really is a MultiLoginModel.
		if (isMulti) {
			var multi = login as MultiLoginModel;
			if (multi != null) {
				multiAreaId = multi.multiAreaId;
				teamPvPHelpPath = multi.helpPath;
			}
		}
	}


	/// <summary>
	/// Only the sleep hash is renewed; sessionHash keeps the value drawn at construction.
	/// </summary>
	public void ReturnFromSleep() {
		sleepSessionHash = HashGenerator.defaultGenerator.GenerateShort();
	}

	/// <summary>
	/// Pre-increment, so the first call returns 1 and each later call returns one more.
	/// </summary>
	public int AcquireCount() {
		return ++actionCount;
	}

	public string sessionHash = HashGenerator.defaultGenerator.GenerateShort();
	public string sleepSessionHash = HashGenerator.defaultGenerator.GenerateShort();

	/// <summary>
	/// The UI view model is marked dirty only when the value actually changes.
	/// </summary>
	public bool isOnlineSelf {
		get {
			return m_onlineSelf;
		}
		set {
			if (m_onlineSelf != value) {
				GameUI.Instance.viewModel.SetDirty();
			}
			m_onlineSelf = value;
		}
	}

	bool m_onlineSelf = false;

	public int happeningMaxNum { get; private set; }

	public float happeningCoefficient { get; private set; }

	public HuntingModel reservedHunt { get; private set; }
	public HuntingModel hunt { get; private set; }
	public bool isHelpable { get; set; }
	public Events events { get; set; }

	/// <summary>
	/// Returns the first available restaurant event among the current events, or null when none is
	/// available.
	/// </summary>
	public RestaurantEventModel restaurantEvent => events.GetCurrentEvents().OfType<RestaurantEventModel>().FirstOrDefault((e) => e.available);

	public Models.Apis.MultiPlayStatusModel multi { get; set; }

	public bool showEventShop => events.GetCurrentEvents().OfType<ShopEventModel>().Any((e) => e.showEventShop);

	public bool isActionLock { get; private set; }

	/// <summary>
	/// While locked, OnTick skips draining queued messages and actions and skips the dispatcher
	/// tick; everything else still advances.
	/// </summary>
	public void ActionLock() {
			isActionLock = true;
	}

	public void ActionUnlock() {
			isActionLock = false;
	}

	/// <summary>
	/// Flattens the categories of every current shop event into one list, keeping duplicates.
	/// </summary>
	public List<int> showEnvetCategory => (
		from e in events.GetCurrentEvents().OfType<ShopEventModel>()
		from c in e.showEventCategory
		select c
	).ToList();

	/// <summary>
	/// Logins that are not playing logins get a new default StoreLimitModel on every read.
	/// </summary>
	public StoreLimitModel storeLimit {
		get {
			var playable = sourceLoginModel as PlayingLoginModel;
			return playable == null ? new StoreLimitModel() : playable.storeLimit;
		}
	}

	public List<InviolableArea> inviolableAreas { get; private set; }
	public List<AreaGrowing>    areaGrowings    { get; private set; }

	public Tutorial.Instructions instructions { get; private set; }
	public List<GameUIElement.Behaviour> lockUIs { get; set; }

	/// <summary>
	/// The active executor is the top of the stack, or null when the stack is empty.
	/// </summary>
	public PresidentExecutor executor => m_executors.Count > 0 ? m_executors.Peek() : null;

	public int numExecutors => m_executors.Count;

	public Minings minings => m_minings;
	public Fishings fishings => m_fishings;
	public Remodels remodels => m_remodels;
	public Stations stations => m_stations;

	public List<BuildingLaboModel> labos {
		get {
			return m_labos;
		}
		set {
			m_labos = value;
		}
	}

	public bool isLabosLoaded { get; set; }

	public List<DevelopBuildingModel> developBuildongs {
		get {
			return m_developBuildongs;
		}
		set {
			m_developBuildongs = value;
		}
	}

	public bool isDevelopBuildongsLoaded { get; set; }

	public bool isDevelopBuildongsBoostFromList { get; set; }

	public bool isDevelopBuildongsComplete { get; set; }

	public bool isDevelopBuildongsBoost { get; set; }

	public bool openGetBuildingPanel { get; set; }

	public int openGetBuildingPanelId { get; set; }

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException when the key was never set through
	/// setDevelopBuildongsDic.
	/// </summary>
	public List<DevelopBuildingModel> getDevelopBuildongsDic(string key) {
		var result = m_developBuildongsDic.ContainsKey(key);
		return m_developBuildongsDic[key];
	}

	public void setDevelopBuildongsDic(string key, List<DevelopBuildingModel> value) {
		m_developBuildongsDic[key] = (value);
	}

	/// <summary>
	/// Throws KeyNotFoundException for a key never set through setIsDevelopBuildongsLoadedDic.
	/// </summary>
	public bool getIsDevelopBuildongsLoadedDic(string key) {
		return m_isDevelopBuildongsLoadedDic[key];
	}

	public void setIsDevelopBuildongsLoadedDic(string key, bool value) {
		m_isDevelopBuildongsLoadedDic[key] = (value);
	}

	public List<RecycleModel> recycles {
		get {
			return m_recycles;
		}
		set {
			m_recycles = value;
		}
	}

	public bool isRecyclesLoaded { get; set; }

	public List<EvolutionModel> evolutions {
		get {
			return m_evolutions;
		}
		set {
			m_evolutions = value;
		}
	}

	public bool isEvolutionsLoaded { get; set; }

	public bool isSendAssetHandleApplicationError { get; set; }

	/// <summary>
	/// The new executor becomes the top. Its executions feed the dispatcher's Executed handler, and
	/// the dispatcher is told about the push.
	/// </summary>
	public void Push(PresidentExecutor executor) {
		m_executors.Push(executor);
		executor.OnExecute += m_dispatcher.Executed;
		m_dispatcher.OnPushExecutor(executor);
	}

	/// <summary>
	/// Does nothing on an empty stack. The unsubscribe has to come before the pop, because executor
	/// reads the top of the stack.
	/// </summary>
	public void Pop() {
		if (m_executors.Any()) {
			executor.OnExecute -= m_dispatcher.Executed;
			m_executors.Pop();
		}
	}

	/// <summary>
	/// There is one override slot, not a stack: calling PushUser twice and then PopUser once clears
	/// the override entirely.
	/// </summary>
	public void PushUser(UserModel user) {
		m_userOverride = user;
	}

	public void PopUser() {
		m_userOverride = null;
	}

	UserModel m_userOverride;

	/// <summary>
	/// While an override is set, both user and self return it, so isMyCity is true and allUsers
	/// reports the override in place of both.
	/// </summary>
	public UserModel user => m_userOverride==null ? m_user : m_userOverride;

	public UserModel self => m_userOverride==null ? m_self : m_userOverride;

	public string cityRegion {
		get {
			return m_cityRegion;
		}
		set {
			m_cityRegion = value;
		}
	}

	public List<AreaModel> resultUsers => m_resultUsers;

	public Areas areas => m_areas;
	public AreaSettingModel areaSetting => m_areaSetting;
	public Buildings buildings => m_buildings;
	public Missions missions => m_missions;
	protected List<HappeningReservedModel> m_reservedHappenings = new List<HappeningReservedModel>();
	public List<HappeningReservedModel> reservedHappenings => m_reservedHappenings;

	protected Happenings m_happenings = new Happenings();

	public Happenings happenings => m_happenings;

	public List<Def<Models.Defs.SceneDef>.Ref> scenes => m_scenes;
	public Buyouts buyouts => m_buyouts;
	public SurpriseModel surprise => m_surprise;
	public Grid.SurpriseBase surpriseObject => m_surpriseObject;
	public InsufficientResources insufficients => m_insufficients;

	public int notice { get; private set; }
	public bool hasExchangeRequest { get; set; }

	public List<UserModel> otherUsers => m_otherUsers;

	public Attackers attackers => m_attackers;

	AreaAbilities m_abilities = new AreaAbilities();


	public AreaAbilities abilities => m_abilities;

	// ソーシャルな行動のためのソーシャルモデル
	protected FriendSocialModel m_socialModel = new FriendSocialModel();
	public FriendSocialModel social {
		get {
			return m_socialModel;
		}
		set {
			m_socialModel = value;
		}
	}

	/// <summary>
	/// Yields the user, then the other users, then self only when its id differs from the user's.
	/// Last comes one new UserModel per visitor, built afresh on every enumeration.
	/// </summary>
	public IEnumerable<UserModel> allUsers {
		get {
			yield return user;
			foreach (var u in otherUsers) {
				yield return u;
			}
			if (self.id != user.id) {
				yield return self;
			}
			foreach (var v in visitors) {
				yield return new UserModel(v.model);
			}
		}
	}

	/// <summary>
	/// Later entries overwrite earlier ones with the same id, so a visitor-built model replaces a
	/// user with that id.
	/// </summary>
	public Dictionary<int, UserModel> allUsersTable {
		get {
			var ret = new Dictionary<int, UserModel>();
			foreach (var u in allUsers) {
				ret[u.id] = u;
			}
			return ret;
		}
	}

	/// サーバーから返ってきたチーム一覧
	public IEnumerable<TeamModel> allTeams => teams;

	/// サーバーから返ってきたチーム一覧に基づいた番号
	/// 0 origin   0
	/// 10 origin  1
	/// 201 origin 2
	/// 999 origin 3
	/// -1 origin  x（なさそうな値にした）
	public int GetTeamNumber(IHasTeamId hasTeamId) {
		// The result is the team's position in allTeams, or -1 when no matching team is in the
		// list.
		var team = GetTeam(hasTeamId);
		return allTeams.ToList().FindIndex(x => x == team);
	}

	/// サーバーから返ってきたチーム一覧から探し当てる
	public TeamModel GetTeam(IHasTeamId hasTeamId) {
		// Takes the first team whose id the argument accepts as its own, or null.
		return allTeams.Where(t => hasTeamId.IsMyTeam(t.id)).FirstOrDefault();
	}

	Future.Calculator m_calculator;
	public Future.Calculator calculator => m_calculator;
	/// <summary>
	/// Reads the calculator, so it needs InitializeCalculators or ClearCalculators to have run
	/// first.
	/// </summary>
	public bool isOffline => m_calculator.isOffline;

	public int assistCount { get; set; }

	protected List<ChanceEvent> m_chanceEvents = new List<ChanceEvent>();

	public bool isTeamMulti => m_areaSetting.teamBattle;

	public bool isNpcMulti => m_areaSetting.npcBattle;

	public bool isMulti { get; private set; }

	public int multiAreaId { get; private set; }

	public bool isPseudo { get; private set; }

	public bool isPreparing { get; set; }

	public bool isMyCity => user.id == self.id;

	/// <summary>
	/// True only in one's own city outside multiplay; UpdateAreaPeople requires it.
	/// </summary>
	public bool isMyCityAndSinglePlay => isMyCity && !isMulti;

	public bool hasSurpriseEvent => hunt != null || surprise != null;


	public bool isLayouting {
		get {
			return SingletonBehaviour<App.Main>.Instance.GetCurrentState() is App.MainStates.EditSaveDataState;
		}
	}

	public string teamPvPHelpPath { get; private set; }

	public bool isOpenedRanking { get; private set; }

	public bool shareLandscape { get; private set; }

	public string storageSearchName { get; set; }

	ViewModels.OrderSelectViewModel.OrderSelectType m_orderSelectType = ViewModels.OrderSelectViewModel.OrderSelectType.DEFAULT;

	public ViewModels.OrderSelectViewModel.OrderSelectType orderSelectType {
		get {
			return m_orderSelectType;
		}
		set {
			m_orderSelectType = value;
		}
	}

	ViewModels.PanelStorage.PanelStorageViewModel.OrderSortType m_orderSortType;

	public ViewModels.PanelStorage.PanelStorageViewModel.OrderSortType orderSortType {
		get {
			return m_orderSortType;
		}
		set {
			m_orderSortType = value;
		}
	}

	ViewModels.FillterSelectViewModel.FillterSelectType m_fillterType = ViewModels.FillterSelectViewModel.FillterSelectType.ALL;

	public ViewModels.FillterSelectViewModel.FillterSelectType fillterType {
		get {
			return m_fillterType;
		}
		set {
			m_fillterType = value;
		}
	}

	public List<ChanceEvent> chanceEvents => m_chanceEvents;

	public Grid.Visitor myVisitor { get; set; }

	List<Grid.Visitor> m_visitors = new List<Grid.Visitor>();
	public List<Grid.Visitor> visitors => m_visitors;

	public Grid.Visitor selfVisitor { get; private set; }

	List<Grid.Visitor> m_otherVisitors = new List<Grid.Visitor>();
	public List<Grid.Visitor> otherVisitors => m_otherVisitors;
	public IEnumerable<Grid.Visitor> allVisitors => m_visitors.Concat(m_otherVisitors);

	List<VisitorModel> m_visitorModels = new List<VisitorModel>();
	public List<VisitorModel> visitorModels => m_visitorModels;

	Networking.ActionDispatcher m_dispatcher;
	public Networking.ActionDispatcher dispatcher => m_dispatcher;

	/// <summary>
	/// The flag is cleared before FINISH_PREPARING is emitted, so listeners already see the session
	/// as prepared.
	/// </summary>
	public void FinishPreparing() {
		isPreparing = false;

		Emit(EventType.FINISH_PREPARING, null);
	}

	/// <summary>
	/// Lists the future calculators in the order they are handed to the Future.Calculator in
	/// InitializeCalculators. Official city and bet sessions get none. Every other session starts
	/// with the attacker, defender and daily mission calculators. Multi sessions then add rank,
	/// area growing (unless extended by coin), chance event, buyout, finish, prepare, storage,
	/// insufficient and NPC calculators.
	/// </summary>
	public IEnumerable<Future.Takable> GetCalculators() {
		if (isOfficialCity) {
			yield break;
		}
		if (isBet) {
			yield break;
		}

		yield return new Future.AttackerChangeTargetCalculator();
		yield return new Future.AttackerAttackCalculator();
		yield return new Future.AttackerChangePathCalculator();
		yield return new Future.AttackerLifetimeCalculator();
		yield return new Future.AttackerGenerateCalculator();
		yield return new Future.DefenderCreateCalculator();
		yield return new Future.DefenderChangePathCalculator();
		yield return new Future.DefenderReportCalculator();
		yield return new Future.DefenderMineCalculator();

		yield return new Future.DailyMissionCalculator(this);

		if (isMulti) {
			if (isTeamMulti) {
				yield return new Future.TeamRankCalculator(this);
			} else {
				yield return new Future.RankCalculator(this);
			}

			if (!areaSetting.extendByCoin) {
				yield return new Future.AreaGrowingCalculator(m_user);
				if (isNpcMulti) {
					yield return new Future.ProxyCalculator<Future.AreaGrowingCalculator>(this);
				}
			}

			yield return new Future.ChanceEventCalculator(this);
			yield return new Future.ProxyCalculator<Future.BuildingBuyoutCalculator>(this);

			if (isTeamMulti) {
				yield return new Future.ProgressCalculator(this);
				yield return new Future.TeamFinishSessionCalculator(this);
			} else {
				yield return new Future.FinishSessionCalculator(this);
			}

			yield return new Future.PrepareCalculator(this);

			yield return new Future.ProxyCalculator<Future.MultiStorageCalculator>(this);
			yield return new Future.MultiInsufficientsCalculator(this);

			yield return new Future.ProxyCalculator<Future.NpcCalculator>(this);
		} else {
			if (isFriendView) {
				yield return new Future.HappeningGenerateCalculator(this);
				yield return new Future.ProxyCalculator<Future.HappeningFailedCalculator>(this);
				yield return new Future.HappeningGrowingCalculator(this);
				// A friend view ends here, so it gets no reservation invoker, level-up, ability,
				// promotion, active skill or auto-collect calculators.
				yield break;
			} else {
				yield return new Future.SingleInsufficientsCalculator(this);
			}
		}

		yield return new Future.ReservationInvoker(this);
		// 商店街内はスキップ
		if (!user.area.isCommercialInnerArea) {
			yield return new Future.HappeningGenerateCalculator(this);
			yield return new Future.ProxyCalculator<Future.HappeningFailedCalculator>(this);
			yield return new Future.HappeningGrowingCalculator(this);
			yield return new Future.ProxyCalculator<Future.HappeningMoveCalculator>(this);
			yield return new Future.ProxyCalculator<Future.HappeningDestroyCalculator>(this);
		}

		// SPAエリアの計算
		if (user.area.isInnerArea && user.area.def.innerAreaType == Models.Defs.AreaDef.InnerAreaType.SPA) {
			yield return new Future.RestaurantSheetCalculator();
		}

		// Team multiplay levels up teams; every other session levels up users.
		if (isTeamMulti) {
			yield return new Future.ProxyCalculator<Future.TeamLevelUpCalculator>(this);
		} else {
			yield return new Future.ProxyCalculator<Future.UserLevelUpCalculator>(this);
		}
		yield return new Future.ProxyCalculator<Future.BuildingAbilityCalculator>(this);
		yield return new Future.ProxyCalculator<Future.AreaAbilityCalculator>(this);

		yield return new Future.ProxyCalculator<Future.BuildingPromotableProcessor>(this);
		yield return new Future.ProxyCalculator<Future.ActiveSkillCalculator>(this);
		// Auto collection only runs when viewing one's own city.
		if (isMyCity) {
			yield return new Future.AutoCollectOtherCalculator(m_user);
		}
	}

	IEnumerable<ISessionCreationHandler> creationHandlers {
		get {
			yield return m_buildings;
			yield return m_missions;
		}
	}

	/// <summary>
	/// Bet logins are tested first, so a login that is also a MultiLoginModel still gets a
	/// PseudoExecutor with false. Pseudo and official city logins get one with true. Any login
	/// matching no branch gets a SinglePlayExecutor.
	/// </summary>
	PresidentExecutor CreateExecutor(LoginModel login) {
		if (login is BetMultiLoginModel) {
			return new Networking.PseudoExecutor(this, false);
		}
		if (login is MultiLoginModel) {
			return new Networking.MultiPlayExecutor(this);
		}
		if (login is PseudoLoginModel || login is OfficialCityLoginModel) {
			return new Networking.PseudoExecutor(this, true);
		}
		if (login is FriendLoginModel) {
			return new Networking.SocialActionExecutor(this);
		}
		return new Networking.SinglePlayExecutor(this);
	}

	public void SetSurprize(SurpriseModel model) {
		m_surprise = model;

		// The surprise stands in the city: a session derived with no grid (the in-game test
		// runner's logins) keeps only its model.
		if (m_surprise != null && SingletonBehaviour<Grid.GridFacade>.Instance != null) {
			// Only coin and balloon surprises get a grid object, assigned in the creation
			// callback; other types keep the model alone, with surpriseObject null.
			switch (m_surprise.type) {
			case SurpriseModel.Type.COIN:
				Grid.SurpriseGoldMine.Create(m_surprise, obj => {
					m_surpriseObject = obj;
				});
				break;
			case SurpriseModel.Type.BALLOON:
				Grid.SurpriseBalloon.Create(m_surprise, obj => {
					m_surpriseObject = obj;
				});
				break;
			}
		}
	}

	/// <summary>
	/// Nothing happens until the friend town tutorial scene is finished. While the multiplayer
	/// manager is not ready, the model is only reserved.
	/// </summary>
	public void SetHunt(HuntingModel model) {
		if(!Defs.SceneDef.Get("TUTORIAL_FRIEND_TOWN_INSTRUCTION").IsFinish(user)) {
			return;	// チュートリアル出来てなかったらやめる
		}

		if(!SingletonBehaviour<Networking.MultiPlayManager>.Instance.isReady) {
			reservedHunt = model;
			return;
		}

		reservedHunt = null;

		// A repeat of the current hunt id is not rebuilt: an inactive hunt is rebound and
		// reactivated, and an active one is left alone.
		if(hunt != null && model != null && hunt.id == model.id) {
			if(!hunt.isActive) {
				hunt.SetSession(this);
				hunt.Activate();
				SetDirty();
			}
			return;
		}

		// The grid handler is always reset before the new model is stored. SET_HUNT is emitted
		// even when the model is null, so listeners learn that the hunt was cleared.
		SingletonBehaviour<Grid.HuntEventHandler>.Instance.Discard();
		SingletonBehaviour<Grid.HuntEventHandler>.Instance.Setup(model);
		hunt = model;

		Emit(EventType.SET_HUNT, hunt);

		if(hunt != null) {
			hunt.SetSession(this);
			hunt.Activate();
		}

		SetDirty();
	}

	/// <summary>
	/// Applies only to the current hunt, matched by id. The default count of -1 leaves the count
	/// untouched, and a null building ends the hunt after moving it.
	/// </summary>
	public void UpdateHunt(HuntingModel hunting, BuildingModel buildingModel, int count = -1) {
		if (hunt != null && hunting != null && hunt.id == hunting.id) {
			if(!hunt.isActive) {
				hunt.Activate();
			}
			if(count >= 0) {
				hunt.UpdateCount(count);
			}//if
			hunt.ChangeBuilding(buildingModel);
			if(buildingModel == null) {
				hunt = null;
			}//if
			SetDirty();
		}
	}

	/// <summary>
	/// Finishes when the count reaches the maximum or no next building is given. With maxCount 10,
	/// a currentCount of 10 calls FinishHunt; 9 with a building only marks users dirty.
	/// </summary>
	public void TapHunt(HuntingModel hunting, int count, UserModel tapUser, BuildingModel nextBuilding, int currentCount) {
		if(hunt != null && hunting != null && hunt.id == hunting.id) {
			if(!hunt.isActive) {
				hunt.Activate();
			}
			hunt.TouchTarget(count, tapUser);
			hunt.UpdateCount(currentCount);
			hunt.ChangeBuilding(nextBuilding);
			if(currentCount == hunt.maxCount || nextBuilding == null) {
				FinishHunt(hunting);
			} else {
				SetDirty();
			}
		}
	}

	/// <summary>
	/// Clears the hunt's building, passing false, then drops the hunt and refreshes all users.
	/// </summary>
	public void FinishHunt(HuntingModel hunting) {
		if(hunt != null && hunt.id == hunting.id) {
			hunt.ChangeBuilding(null, false);
			hunt = null;
			SetDirty();
		}
	}

	public void SetFlgRankingOpen() {
		isOpenedRanking = true;
	}

	/// <summary>
	/// Ignored unless this is the current session. The reload asks for the version after the
	/// dispatcher's estimate; an error is passed to the multiplayer manager, and a successful
	/// response needs no handling here.
	/// </summary>
	void RequestReloadAction() {
		if (this != Session.current) {
			return;
		}
		Models.Apis.ReloadAction r = null;
		if (isMulti) {
			r = new Models.Apis.ReloadMultiAction(m_dispatcher.estimatedVersion + 1, multiAreaId);
		} else {
			r = new Models.Apis.ReloadSocialAction(m_dispatcher.estimatedVersion + 1, self);
		}
		r.Request((e, resp) => {
			if (e.hasError) {
				SingletonBehaviour<Networking.MultiPlayManager>.Instance.DetectError(e);
				return;
			}
		});
	}

	void RequestMultiLog() {
		// Replaces the multiplay log manager's past logs with the server's and rebuilds the log
		// window from them.
		var r = new Models.Apis.GetMultiLog();
		r.Request((e, model) => {
			// ログをセット
			SingletonBehaviour<Networking.MultiPlayLogManager>.Instance.SetPastLogs(model.logs);
			// 再初期化
			GameUI.Instance.MultiUI.LogWindow.Initialize(SingletonBehaviour<Networking.MultiPlayLogManager>.Instance.CreateViewModel());
		});
	}

	/// <summary>
	/// Must run after construction; Dispose removes the three subscriptions made here. The viewed
	/// user is initialized separately only when it differs from self, so a shared model is not
	/// initialized twice.
	/// </summary>
	public void Initialize() {
		SingletonBehaviour<Networking.MultiPlayManager>.Instance.OnReceiveMsg += OnReceiveMsg;
		SingletonBehaviour<Networking.MultiPlayManager>.Instance.OnReconnect += OnReconnect;

		SingletonBehaviour<Networking.ApiRequester>.Instance.OnReceiveResponse += OnReceiveResponce;

		if(m_user.id != m_self.id) {
			m_user.Initialize(this);
		}
		m_self.Initialize(this);

		m_otherUsers.ForEach(u => u.InitializeAsOther(this));

		m_buildings.Initialize(this);
		// Re-applies the login's surprise, which places its grid object now that the grid exists.
		SetSurprize(m_surprise);
		InitializeCalculators();

		// A friend view also shows the city's owner as a hidden visitor in flying state. An
		// official city does not record the owner as a met user.
		if (isFriendView) {
			VisitorModel model = new VisitorModel(
				m_user.name,
				m_user.id,
				user.passport.passportId,
				user.passport.variationNum,
				user.rating,
				user.level.id,
				user.follow,
				user.follower,
				false
			);

			SingletonBehaviour<Networking.FriendSocialManager>.Instance.CreateVisitor(model, (v) => {
				v.modelObject.SetActive(false);
				v.stateManager.Enter<Grid.VisitorFlying>();
			});
			if (!isOfficialCity) {
				SingletonBehaviour<Networking.FriendSocialManager>.Instance.AddMetUser(Session.current.self.id);
			}

		}
	}

	void InitializeCalculators() {
		m_calculator = new Future.Calculator(GetCalculators());
	}

	public UserModel RetrieveUser(int userId) {
		return allUsers.Where(x => x.id == userId).FirstOrDefault();
	}

	public IEnumerable<UserModel> TeamUsers(int teamId) {
		return allUsers.Where(x => x.IsMyTeam(teamId));
	}

	/// <summary>
	/// A negative gold value means the response carries none. Returned actions are only queued;
	/// Dispatch runs them on a later tick.
	/// </summary>
	public void OnReceiveResponce(Networking.ApiResponse res) {
		if (res.currentGold >= 0) {
			self.SetGold(res.currentGold);
			self.SetDirty(true, true);
		}
		if(res.actionListModel != null) {
			foreach(var a in res.actionListModel) {
				m_actionQueue.Enqueue(a);
			}
		}
	}

	/// <summary>
	/// Messages are only queued; Dispatch handles them on the next tick that is neither
	/// action-locked nor offline.
	/// </summary>
	public void OnReceiveMsg(Networking.Msg msg) {
		m_msgQueue.Enqueue(msg);
	}

	/// <summary>
	/// After a reconnect the session asks for a reload, and multi sessions also fetch the past logs
	/// again.
	/// </summary>
	void OnReconnect() {
		RequestReloadAction();
		if (isMulti) {
			RequestMultiLog();
		}
	}

	/// <summary>
	/// Area rules are checked against the first source only, so sources must hold at least one
	/// model. Collision and ground checks for all sources follow only if that passes. A null ground
	/// falls back to the buildings' own ground info.
	/// </summary>
	public CheckPlacableResult IsPlacable(UserModel user, RectArea area, IEnumerable<IBuildingModel> sources, Features features = null, IGroundInformationProvider ground = null, bool fromStorage = false, bool onlyCollision = false) {
		if (ground == null) {
			ground = buildings.groundInfo;
		}
		var result = IsPlacableImpl(user, area, sources.First(), fromStorage);
		if (!result) {
			return result;
		}
		return buildings.IsPlacable(area, sources, features, ground, fromStorage, onlyCollision);
	}

	/// <summary>
	/// Area restrictions skip the listed building def type ids and areas whose restriction type is
	/// NONE. Buyable limits apply only to placements that are not from storage, and never to a
	/// building already owned by the user (or by the team in NPC multiplay).
	/// </summary>
	CheckPlacableResult IsPlacableImpl(UserModel user, RectArea area, IBuildingModel source, bool fromStorage) {
		var restrictions = user.area.def.buildingRestrictions;
		if (restrictions != null
			&& source.def.typeId != 5
			&& source.def.typeId != 6
			&& source.def.typeId != 24
			&& source.def.typeId != 7
			&& source.def.typeId != 1001
			&& restrictions.buildingRestrictionType != Models.Defs.AreaDef.BuildingRestrictions.BuildingRestrictionType.NONE
			&& !restrictions.isPlacable(source)) {
			return CheckPlacableResult.FailedByAreaRestriction;
		}

		if (!fromStorage && user.HasBuyableLimit(source.def, this, null)) {
			bool isOwn = false;
			var building = source as BuildingModel;
			if (building != null) {
				isOwn = isNpcMulti ? building.user.IsSameUserOrTeam(user) : building.user.IsSameUser(user);
			}
			if (!isOwn && user.GetBuyableNum(source.def, this, null) <= 0) {
				return CheckPlacableResult.FailedByBuyableLimit;
			}
		}

		// When the user owns an inviolable area, the target rectangle must lie inside it or
		// placement fails as preparing.
		if (inviolableAreas != null) {
			var inviolable = inviolableAreas.FirstOrDefault(x => x.IsOwnedBy(user.Reference));
			if (inviolable != null && !inviolable.Contains(area)) {
				return CheckPlacableResult.FailedByPreparing;
			}
		}
		return CheckPlacableResult.Succeeded;
	}

	/// <summary>
	/// Returns the first inviolable area owned by the user, or null.
	/// </summary>
	public InviolableArea GetInviolableArea(UserModel user) {
		return inviolableAreas.FirstOrDefault(x => x.IsOwnedBy(user.Reference));
	}

	/// <summary>
	/// Picks the first growing whose people threshold is reached (or any when always is set) and
	/// whose size exceeds the current area's cell count. With 16 cells and growings (100, 16) and
	/// (200, 25), 250 people gives the second growing. 150 people gives null, while always gives
	/// the second.
	/// </summary>
	public AreaGrowing GetNextGrowing(UserModel user, bool always = false) {
		if (areaGrowings == null) {
			return null;
		}
		var lastRange = GetInviolableArea(user);
		if (lastRange == null) {
			return null;
		}
		return areaGrowings.FirstOrDefault(x => (x.people <= TeamModel.GetCurrentPeople(user) || always) && x.size > lastRange.rect.Count);
	}

	/// <summary>
	/// Sets disposed first, which turns SetDirty into a no-op. Visitors are destroyed only when a
	/// friend exists, while the surprise and self visitor objects are destroyed whenever present.
	/// </summary>
	public void Dispose() {
		disposed = true;
		SingletonBehaviour<Networking.MultiPlayManager>.Instance.OnReceiveMsg -= OnReceiveMsg;
		SingletonBehaviour<Networking.MultiPlayManager>.Instance.OnReconnect -= OnReconnect;
		SingletonBehaviour<Networking.ApiRequester>.Instance.OnReceiveResponse -= OnReceiveResponce;
		SingletonBehaviour<Grid.EventPanelEffectController>.Instance.Dispose();

		if (isExistFriend) {
			if (isFriendView) {
				SingletonBehaviour<Networking.FriendSocialManager>.Instance.ClearMessage();
			}
			if (myVisitor != null) {
				UnityEngine.Object.Destroy(myVisitor.gameObject);
			}
			if (m_visitors != null) {
				for (int i = 0; i < m_visitors.Count; i++) {
					UnityEngine.Object.Destroy(m_visitors[i].gameObject);
				}
				m_visitors.Clear();
			}
			if (m_otherVisitors != null) {
				foreach (var visitor in m_otherVisitors) {
					UnityEngine.Object.Destroy(visitor.gameObject);
				}
				m_otherVisitors.Clear();
			}
		}
		if (surpriseObject != null) {
			UnityEngine.Object.Destroy(surpriseObject.gameObject);
		}
		if (selfVisitor != null) {
			UnityEngine.Object.Destroy(selfVisitor.gameObject);
		}
		// The buildings are disposed three seconds later on the main behaviour, not right away.
		SingletonBehaviour<App.Main>.Instance.InvokeAfterSeconds(3f, () => {
			m_buildings.Dispose();
			m_buildings = null;
		});
		SetDirty();
	}

	/// <summary>
	/// Does nothing once the session is disposed; otherwise every user in allUsers is marked dirty.
	/// </summary>
	public void SetDirty() {
		if (disposed) {
			return;
		}
		foreach (var u in allUsers) {
			u.SetDirty(true, true);
		}
	}

	public void SetFlgShareLandscape() {
		shareLandscape = true;
	}

	/// <summary>
	/// Runs in a fixed order: expired hunts are ended first, then users, buildings, calculators and
	/// the executor advance. Queued input is drained only when not action-locked, and not at all
	/// while offline. Player prefs are saved last if dirty.
	/// </summary>
	public void OnTick(DateTime time) {
		if (m_locker.isLocked) {
			return;
		}
		if (disposed) {
			return;
		}
		if (hunt != null && hunt.isActive && hunt.isExpired) {
			UpdateHunt(hunt, null);
		}
		foreach (var u in allUsers) {
			u.OnTick(time);
		}
		m_buildings.OnTick(time);
		if (m_calculator != null) {
			m_calculator.Take(time, 100);
		}
		if (executor != null) {
			executor.OnTick();
		}
		if (!isActionLock) {
			if (!isOffline) {
				Dispatch();
			}
			m_dispatcher.OnTick();
		}
		var prefs = SingletonBehaviour<App.Main>.Instance.playerPrefsModel;
		if (prefs.isDirty) {
			prefs.Save();
			prefs.isDirty = false;
		}
	}

	/// <summary>
	/// All queued messages run before queued actions. A throwing message is logged and the loop
	/// goes on, while an action's exceptions are not caught here.
	/// </summary>
	void Dispatch() {
		while (m_msgQueue.Count > 0) {
			var msg = m_msgQueue.Dequeue();
			try {
				DispatchMsg(msg);
			} catch (Exception e) {
				ExceptionDebugger.DetectUnsupportedException(e);
				logger.Error("{0}", e);
			}
		}
		while (m_actionQueue.Count > 0) {
			var action = m_actionQueue.Dequeue();
			var buildingAction = action as BuildingAction;
			if (buildingAction != null) {
				// Building actions take the version of the user's current buildings before they
				// execute.
				buildingAction.UpdateVersion(user.buildings);
			}
			user.Execute(action);
		}
	}

	Queue<Networking.Msg> m_msgQueue = new Queue<Networking.Msg>();
	Queue<PresidentAction> m_actionQueue = new Queue<PresidentAction>();

	/// <summary>
	/// Each Dispatch call handles the message only if it is of that type. Actions go through the
	/// dispatcher and then run on others only under a MultiPlayExecutor. Weak actions from others
	/// execute with true, whereas local ones in Execute use false.
	/// </summary>
	public void DispatchMsg(Networking.Msg _msg) {
		_msg.Dispatch<Networking.ActionMsg>(msg => {
			foreach(var _action in msg.am) {
				m_dispatcher.Dispatch(_action, action => {
					var user = RetrieveUser(action.userId);
					var executor = this.executor as Networking.MultiPlayExecutor;

					// An action marked as not needing a sender can still run for a visitor that is
					// not a session user, through a model built from its visitor data.
					if(user == null && _action.GetType().GetAttribute<NotNeedSenderObjectAttribute>() != null) {
						var vm = visitorModels.FirstOrDefault(v => v.id == action.userId);
						if(vm != null) {
							user = new UserModel(vm);
						}
					}

					if(user == null) {
						return;
					}
					if(executor != null) {
						executor.ExecuteOnOthers(user, action);
					}
				});
			}
		});

		_msg.Dispatch<Networking.UserMsg>(msg => {
			if(msg.tag == Networking.UserMsg.TAG_WEAK_ACTION) {
				var action = Serializer.Deserialize<PresidentWeakAction>(msg.data);
				try {
					action.Execute(true);
				} catch(Exception e) {
					logger.Error("{0}", e);
				}
			}
		});

		// The exact runtime type is compared, so an executor of a subclass matches neither branch
		// below.
		var executorType = this.executor.GetType();

		if(executorType == typeof(Networking.MultiPlayExecutor)) {
			_msg.Dispatch<Networking.MultiRoomMsg>(msg => {
				// タッチされたユーザーの home.happenedAtの更新
				foreach(var area in msg.users) {
					var user = RetrieveUser(area.userId);
					if(user != null && user.id != this.user.id) {
						user.area.happenedAt = area.happenedAt;
					}
				}
			});

			_msg.Dispatch<Networking.LogMessagesMsg>(msg => {
				foreach(var log in msg.logs) {
					SingletonBehaviour<Networking.MultiPlayLogManager>.Instance.AddMessage(log);
				}
			});
		}

		if(executorType == typeof(Networking.SocialActionExecutor)) {
			_msg.Dispatch<Networking.SocialRoomMsg>(msg => {
				UpdateVisitorStatus(msg.visitors);
			});
			_msg.Dispatch<Networking.SocialLeaveRoomMsg>(msg => {
				if(visitors.IsNullOrEmpty()) {
					return;
				}

				// The visitor list is rebuilt without the user who left and passed through the
				// same update as a room message.
				var vs = m_visitorModels.Where(v => v.id != msg.leftUserId).ToList();
				UpdateVisitorStatus(vs);
			});
		}
	}

	/// <summary>
	/// Multi sessions ignore visitor updates. Helpable buildings in another's city re-emit their
	/// state when our online status changes. Non-NPC visitors that are gone are removed, and
	/// newcomers other than the host and self get a flying visitor.
	/// </summary>
	public void UpdateVisitorStatus(List<VisitorModel> vs) {
		if(isMulti) {
			return;
		}
		m_visitorModels = vs;
		var beforeStatus = isOnlineSelf;

		isOnlineSelf = vs.Exists(v => v.id == self.id);
		if (!isMyCity && isHelpable && beforeStatus != isOnlineSelf) {
			foreach(var b in buildings.promotingBuildings.GetAll()) {
				b.Emit(BuildingModel.EventType.NONE, null);
			}
			foreach(var b in buildings.incompleteBuildings.GetAll()) {
				b.Emit(BuildingModel.EventType.NONE, null);
			}
		}

		var notNpcVisitors = m_visitors.Where(visitor => visitor.model.isNpc == false);

		var removeVisitors = notNpcVisitors
			.Where(visitor => vs.IsNullOrEmpty() ||
							  !vs.Exists(v => visitor.model.id == v.id))
			.ToList();

		foreach (var visitor in removeVisitors) {
			SingletonBehaviour<Networking.FriendSocialManager>.Instance.EndWriteMessage(visitor.model.id);
			m_visitors.Remove(visitor);
			UnityEngine.Object.Destroy(visitor.gameObject);
		}

		// リストに記録
		// まだビジターがない（このユーザーが入ってきた）場合は生成
		if(!vs.IsNullOrEmpty()) {
			foreach(var visitorModel in vs) {
				if(visitors.Exists(v => v.model.id == visitorModel.id) || visitorModel.id == user.id || visitorModel.id == self.id) {
					continue;
				}

				SingletonBehaviour<Networking.FriendSocialManager>.Instance.CreateVisitor(visitorModel, (v) => {
					v.modelObject.SetActive(false);
					v.stateManager.Enter<Grid.VisitorFlying>();
				});
			}
		}

		// In one's own city under social mode, the mode ends once no one else is left in the list.
		if(current.executor is Networking.SocialActionExecutor && user.id == self.id) {
			if(vs.IsNullOrEmpty() || (vs.Count == 1 && vs[0].id == user.id)) {
				DisconnectFriendSocialMode();
			}
		}
	}

	/// <summary>
	/// Releases the multiplayer connection, pops the executor only if it is the social one, returns
	/// the grid to normal and marks the UI dirty.
	/// </summary>
	public void DisconnectFriendSocialMode() {
		SingletonBehaviour<Networking.MultiPlayManager>.Instance.Release();
		if(current.executor is Networking.SocialActionExecutor) {
			current.Pop();
		}
		SingletonBehaviour<Grid.GridFacade>.Instance.StartNormal();
		GameUI.Instance.viewModel.SetDirty();
	}

	public void Purge() {
		if (m_calculator != null) {
			m_calculator.Purge();
		}
	}

	/// <summary>
	/// Any user, building or storage event discards cached calculator results, so later ticks work
	/// from current state.
	/// </summary>
	void HandleUser(UserModel.Event evt) {
		Purge();
	}

	void HandleBuilding(Buildings.Event evt) {
		Purge();
	}

	void HandleStorage(StorageBuildings.Event evt) {
		Purge();
	}

	/// <summary>
	/// Always returns the empty price, whatever the building or distance.
	/// </summary>
	public PriceModel GetMovingPrice(BuildingModel building, int distance) {
		return PriceModel.Empty;
	}

	/// <summary>
	/// An empty calculator replaces the chain, so OnTick keeps calling Take but nothing is
	/// computed.
	/// </summary>
	public void ClearCalculators() {
		m_calculator = new Future.Calculator();
	}

	/// <summary>
	/// Stops all future calculation, clears the multi storage calculator's shared state and
	/// snapshots the results of allUsers at this moment.
	/// </summary>
	public void Finish(bool finishByBuyout = false) {
		isFinished = true;
		ClearCalculators();
		this.finishByBuyout = finishByBuyout;

		Future.MultiStorageCalculator.Clear();

		m_resultUsers = allUsers.CreateResult().ToList();
	}

	public bool isFinished { get; private set; }
	public bool alreadyFinished { get; private set; }
	public bool finishByBuyout { get; private set; }
	public bool isExecuteUpdatePeople { get; set; }
	public bool isUpdatePeople { get; set; }

	public void Progress() {
		lastProgressAt = TimeProvider.time;
	}

	/// <summary>
	/// Ignored with no surprise or one already completed. With a grid object, completion of the
	/// visitors waits for its animation; without one it happens at once.
	/// </summary>
	public void OnCompleteSurprise(DateTime expire, Reward[] rewards) {
		if (m_surprise == null || m_surprise.isCompleted) {
			return;
		}
		current.user.missions.CheckCondition<CompleteSurpriseCondition>(this, 1);
		m_surprise.Complete(expire, rewards);
		if (m_surpriseObject != null) {
			m_surpriseObject.OnCompleteAnimation(() => {
				DoCompleteSurprise();
			});
		} else {
			DoCompleteSurprise();
		}
	}

	/// <summary>
	/// NPC visitors leave; the player's own visitor and the other visitors go back to idle.
	/// </summary>
	void DoCompleteSurprise() {
		if (m_surpriseObject != null) {
			m_surpriseObject.OnComplete();
		}
		if (myVisitor != null) {
			myVisitor.stateManager.Enter<Grid.VisitorIdle>();
		}
		foreach (var visitor in visitors) {
			if (visitor.model.isNpc) {
				visitor.stateManager.Enter<Grid.VisitorNpcLeave>();
			} else {
				visitor.stateManager.Enter<Grid.VisitorIdle>();
			}
		}
	}

	/// <summary>
	/// Works only after completion and drops the surprise and its object afterwards, so a second
	/// call does nothing.
	/// </summary>
	public void OnOpenSurprise(Reward[] rewards) {
		if (m_surprise == null || !m_surprise.isCompleted) {
			return;
		}
		if (m_surpriseObject != null) {
			m_surpriseObject.OnOpenTreasure(rewards);
		}
		m_surprise = null;
		m_surpriseObject = null;
	}

	/// <summary>
	/// Only multi sessions finish this way, once the provider's time is past the area's end.
	/// </summary>
	public bool isReadyForFinish => isMulti && areaSetting.endAt < TimeProvider.time;

	public int currentSequenceId { get; private set; }

	public LoginModel sourceLoginModel { get; private set; }

	public List<ITracker> trackers { get; private set; }

	public ShareScreenShotModel shareScreenShotModel { get; set; }

	public bool isFriendView { get; private set; }
	public bool isOfficialCity { get; private set; }
	public bool isBet { get; private set; }

	public BetInfo betInfo => m_betInfo;
	BetInfo m_betInfo = new BetInfo();

	/// <summary>
	/// True in a friend view or whenever at least one visitor is present; Dispose uses it to decide
	/// on clearing visitors.
	/// </summary>
	public bool isExistFriend {
		get {
			return isFriendView || (visitors != null && visitors.Count > 0);
		}
	}

	/// <summary>
	/// True when the area has no building hash or is not a commercial inner area.
	/// </summary>
	public bool isCollectable {
		get {
			return user.area.buildingHash == null || user.area.def.innerAreaType != Models.Defs.AreaDef.InnerAreaType.COMMERCIAL;
		}
	}

	#region per LoginModels
	public int changeNameGold { get { return m_changeNameGold; } set { m_changeNameGold = value; } }
	public int changeNameFreeCount { get { return m_changeNameFreeCount; } set { m_changeNameFreeCount = value; } }
	int m_screenEffect;
	int m_peopleRanking;
	int m_peopleRank;
	int m_changeNameGold;
	int m_changeNameFreeCount;

	public Teams teams { get; private set; }
	public List<Reservation> reservations { get; private set; }

	public DateTime lastProgressAt { get; private set; }

	public List<ChatMessage> chatMessages { get; private set; }
	#endregion

	public override string ToString() {
		return string.Format("isFriendView = {0}, isExistFriend = {1}", isFriendView, isExistFriend);
	}

	/// <summary>
	/// Also checks m_user and m_self directly, so the real user and self are found even while an
	/// override hides them from allUsers. Null entries are skipped.
	/// </summary>
	public UserModel SearchUserModelFromId(int userId) {
		foreach (var u in allUsers.Concat(new UserModel[] { m_user, m_self })) {
			if (u == null) {
				continue;
			}
			if (u.id == userId) {
				return u;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs the action locally first and then sends it to others only if the multiplayer manager is
	/// ready. Failures in either step are logged, not thrown.
	/// </summary>
	public void Execute(PresidentWeakAction action) {
		try {
			action.Execute(false);
			var manager = SingletonBehaviour<Networking.MultiPlayManager>.Instance;
			if (manager.isReady) {
				manager.Send(new Networking.UserMsg(action));
			}
		} catch (Exception e) {
			logger.Error("{0}", e);
		}
	}

	/// <summary>
	/// Lazily yields every team that the argument's team check does not count as the same.
	/// </summary>
	public IEnumerable<TeamModel> GetOppositeTeams(IHasTeamId team) {
		foreach (var t in allTeams) {
			if (!t.IsSameTeam(team)) {
				yield return t;
			}
		}
	}

	/// <summary>
	/// The reservation is stored first; its owner, if found among allUsers, is then marked dirty.
	/// </summary>
	public void AcquireReservation(Reservation reservation) {
		reservations.Add(reservation);
		var uu = RetrieveUser(reservation.userId);
		if (uu != null) {
			uu.SetDirty(true, true);
		}
	}

	public int screenEffect => m_screenEffect;

	public int peopleRanking => m_peopleRanking;

	public int peopleRank => m_peopleRank;

	bool m_isReadyForFinish = false;

	public List<int> developLaboParamIds { get; set; }

	public List<int> recycleLaboParamIds { get; set; }

	public int exchangeRatioValue { get { return m_exchangeRatioValue; } set { m_exchangeRatioValue = value; } }

	int m_exchangeRatioValue = 1;

	/// <summary>
	/// Acts only when people updates are enabled and this is one's own city in single play. It
	/// compares the stored area people with the live population. The warnings log both values, and
	/// with action false the mismatch is only logged.
	/// </summary>
	public void UpdateAreaPeople(bool action = true) {
		if(!isExecuteUpdatePeople) {
			return;
		}

		if(!isMyCityAndSinglePlay) {
			return;
		}

		var area = areas.FirstOrDefault(a => a.def.id == user.area.def.id);
		if(area.people == user.population.currentAreaPeople) {
			return;
		}

		Debug.LogWarning("++++++++++++++++++++++++++++++++++++++++++++++");
		Debug.LogWarning("area.people:" + area.people);
		Debug.LogWarning("currentAreaPeople:" + user.population.currentAreaPeople);

		// The stored area count is overwritten with the live population, and then the user model
		// is updated.
		if(action) {
			area.people = user.population.currentAreaPeople;
			user.UpdateUserModel();
		}
	}
}

}
