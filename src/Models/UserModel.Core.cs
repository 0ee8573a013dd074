/*
 * Core state of a partial user model: serialized player data such as id, name, currencies, level,
 * storage, items, colors and ranking counters, plus the wiring that attaches a user to a Session.
 * Initialize pulls area, buildings, missions and scenes from the session, subscribes to building
 * events and, for the session's own user, to scene and area checks, then marks the model dirty and
 * emits INITIALIZE. Setters and handlers only call SetDirty, which raises flags; OnTick later
 * consumes them, refreshing the cached values, passive skills and population before emitting ALL.
 * Reserved storage buildings move into storageBuildings through the PvP update methods, and
 * buyable limits are resolved from the team level or the user level.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using President.Tutorial;

namespace President.Models
{
	public partial class UserModel : ILockable, IHasCompatibleVersion, IHasHash, IHasMoney, IHasRank, IHasTeamId, IHasUserExecutor, IHasUserId,
		IMinimumUserModel, IUserRelationshipModel
	{
		static Logger s_logger = new Logger("ingame.model.user");

		/// <summary>
		/// Of these values, ALL, INITIALIZE, CHANGE_RANK, HUNT_COMPLETE and UPDATE_RESERVED_STORAGE
		/// are raised here, while FINISH_SCENE is consumed by CheckScene, which requires a SceneDef
		/// as its parameter.
		/// </summary>
		public enum EventType
		{
			ALL,
			INITIALIZE,
			LEVEL_UP,
			UPDATE_PEOPLE,
			FINISH_MISSION,
			GET_STAFF,
			LEVEL_UP_STAFF,
			LEVEL_CAP_STAFF,
			TROUBLE_START,
			TROUBLE_RESCUE,
			TROUBLE_END,
			TROUBLE_REWARD,
			TROUBLE_ALL_REWARD,
			INSTRUCTIONS,
			EXTEND,
			FINISH_SCENE,
			START_TUTORIAL,
			CHANGE_PEOPLE,
			UPDATE_RESERVED_STORAGE,
			REQUEST_UPDATE_RESERVED_STORAGE,
			MULTI_EVENT_MESSAGE,
			REQUEST_MULTI_EVENT_MESSAGE,
			SKILL_INVOKE,
			CHANGE_RANK,
			HUNT_COMPLETE,
			CAPTURE_FIRST, 			// ツムはじめてゲットしたときに発生
			CAPTURE_AMOUNT, 		// ツムの入手数に応じて発生
			CAPTURE_GENRE_COMPLETE, // ツム入手ジャンル完了
			CAPTURE_ALL_COMPLETE, 	// ツム入手完了
			CAPTURE_EVOLUTION, 		// ツム進化
			STARCOIN_RANKING_REWAD,	// ランキング報酬	
			SHOW_REMODEL_COMPLETE,  //改装終了演出
			SHOW_PVP_LIST,          //PvPリスト表示
			SHOW_CRAFT_LABO,	    //ツム進化リスト
			PLAY_EFFECT,			// 演出の再生が終わった
		}

		/// <summary>
		/// Starting with an empty handler means OnEvent can be invoked directly, as the rank setter
		/// and Emit do, without checking for null when nobody has subscribed.
		/// </summary>
		public event Action<Event> OnEvent = x => { };

		/// <summary>
		/// The hash is simply the decimal string of id, so two models with the same id share a
		/// hash.
		/// </summary>
		string IHasHash.hash { get { return id.ToString(); } }

		[SerializableField("id")]
		protected XorInt m_id;
		public int id
		{
			get { return m_id; }
			set { m_id = value; }
		}
		/// <summary>
		/// Resolved through Session.current on every read, not through the session field set by
		/// Initialize, so it follows whichever session is current at that moment.
		/// </summary>
		public int teamId { get { return Session.current.teams.Get(this).id; } }

		Users.Ref m_Reference;
		/// <summary>
		/// Created lazily on first read and cached afterwards, so every later read, and the
		/// implicit conversion at the end of the class, returns the same Ref instance.
		/// </summary>
		public Users.Ref Reference
		{
			get
			{
				if (m_Reference == null)
				{
					m_Reference = new Users.Ref(this);
				}
				return m_Reference;
			}
		}

		[SerializableField("name")]
		protected string m_name;
		public string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[SerializableField("comment")]
		[Optional]
		protected CommentModel m_comment;
        public string comment
        {
            // The getter hands back the stored CommentModel as a string through a conversion,
            // while the setter always wraps the given text in a new CommentModel.
            get { return m_comment; }
            set { m_comment = new CommentModel(value); }
        }

		public string coloredName
		{
			get
			{
				// The name is substituted into the {0} slot of the color's markup format;
				// nameColor already falls back to the default color when none is stored.
				return (nameColor != null) ? string.Format(nameColor.colorMarkUpFormat, name) : name;
			}
		}


		[SerializableField("levelId", "ユーザーレベル")]
		protected Def<LevelDef>.Ref m_level;
		public LevelDef level {
			get { return m_level.Value; }
			set { m_level = value.Reference; }
		}

		/// <summary>
		/// Not serialized; it only receives a value when UpdateEffectiveLevel copies m_level into
		/// it, which Initialize does as its first step.
		/// </summary>
		protected Def<LevelDef>.Ref m_effectiveLevel;
		public LevelDef effectiveLevel
		{
            get { return m_effectiveLevel.Value; }
			set { m_effectiveLevel = value.Reference; }
		}

		[SerializableField("gold")]
		private XorInt m_gold = (XorInt)0;
		public int gold { get { return m_gold; } }
		/// <summary>
		/// Marks the model dirty without a population recalculation, but the passive-skill flag is
		/// still requested through its default.
		/// </summary>
		public void SetGold(int g) { m_gold = (XorInt)g; SetDirty(isRecalculatePopulation: false); }

		[SerializableField("areaId")]
		[Optional]
		protected XorInt m_areaId = (XorInt)1;
		public int areaId {
			get { return m_areaId; }
			set { m_areaId = value; }
		}

		[SerializableField("coin")]
		public XorLong m_coin;

		/// <summary>
		/// Like battlePoint, writing coin schedules a tick refresh but asks for no population
		/// recalculation.
		/// </summary>
		public long coin {
			get { return m_coin; }
			set
			{
				m_coin = (XorLong)value;
				SetDirty(isRecalculatePopulation: false);
			}
		}

		[SerializableField("point")]
		public XorLong m_battlePoint;

		public long battlePoint {
			get { return m_battlePoint; }
			set
			{
				m_battlePoint = (XorLong)value;
				SetDirty(isRecalculatePopulation: false);
			}
		}

		[Optional]
		[SerializableField("chip")]
		public XorLong m_chip;

		/// <summary>
		/// Unlike coin and battlePoint, this calls SetDirty with its defaults, so a chip change
		/// asks for both a population recalculation and a passive-skill update.
		/// </summary>
		public long chip {
			get { return m_chip; }
			set {
				m_chip = value;
				SetDirty();
			}
		}

		[Obsolete]
		public int m_good = 0;

		/// <summary>
		/// The backing field carries no SerializableField attribute, so the value is only kept in
		/// memory; the setter still marks the model dirty.
		/// </summary>
		public int good
		{
			get { return m_good; }
			set
			{
				m_good = value;
				SetDirty(isRecalculatePopulation: false);
			}
		}

		[SerializableField("currentArea")]
		[Optional]
		protected string m_currentAreaHash;
		public string currentAreaHash { get { return m_currentAreaHash; } }

		/// <summary>
		/// Minimal constructor for a fresh user: level reference 1, a new layout, and empty
		/// storage, items, birth and capacity from SetupCollections; the name stays null.
		/// </summary>
		public UserModel(int id, string currentAreaHash)
		{
			m_id = (XorInt)id;
			m_currentAreaHash = currentAreaHash;
			m_level = new Def<LevelDef>.Ref(1);
			m_layout = new LayoutInfoModel();
			SetupCollections();
		}

		/// <summary>
		/// Full constructor used to build a complete user, for example an NPC; currencies arrive as
		/// int and are widened into the stored types, and follow and follower both start true.
		/// </summary>
		public UserModel(int id, string name, ColorModel buildingColor, ColorModel nameColor, Def<LevelDef>.Ref level, int coin, int gold, int point, bool isNpc, PassportModel passport, List<ReservedStorageBuildingModel> reservedBuildings, NpcParameter npcParam)
		{
			m_id = (XorInt)id;
			m_name = name;
			m_buildingColor = buildingColor;
			m_nameColor = nameColor;
			m_level = level;
			m_coin = (XorLong)coin;
			m_gold = (XorInt)gold;
			m_battlePoint = (XorLong)point;
			m_isNpc = isNpc;
			m_reservedBuildings = reservedBuildings;
			m_currentAreaHash = "CURRENT_AREA";
			// SetupCollections has to run before the capacity Set call below, because it is what
			// creates m_capacity in the first place.
			SetupCollections();
			m_layout = new LayoutInfoModel();
			m_passport = passport;
			// 容量情報
			m_capacity.Set(100, 100, 100, 100, 100,
							100,100, 100); 
			
			this.follow = true;
			this.follower = true;

			m_npcParameter = npcParam;
		}

		/// <summary>
		/// Leaves storage, capacity and layout null, keeping only the field initializers; items are
		/// still produced on demand by the items getter.
		/// </summary>
		public UserModel() {}
		public UserModel(int id) { m_id = (XorInt)id; }

		/// <summary>
		/// Copies only id and name from the visitor; every other collection stays at its field
		/// initializer or null.
		/// </summary>
		public UserModel(VisitorModel visitor)
		{
			m_id = (XorInt)visitor.id;
			m_name = visitor.name;
		}

		// 倉庫関連
		[SerializableField("storages")]
		[Optional(notNull = true, generateDefault = true)]

		protected StorageBuildings m_storageBuildings;
		/// <summary>
		/// Optional without a generated default, so this list may be null; the batch methods below
		/// check for that before using it.
		/// </summary>
		[SerializableField("reserves")]
		[Optional]
		protected List<ReservedStorageBuildingModel> m_reservedBuildings;
		
		/// バージョンアップで追加される施設の建設効果時間を短縮する機能が追加されたため押さ
		public List<int> firstTimeSkillBoostBuildingParams = new List<int>();

		public StorageBuildings storageBuildings {
			get { return m_storageBuildings; }
		}

		public List<ReservedStorageBuildingModel> reservedBuildings
		{
			get { return m_reservedBuildings; }
		}


		protected Items m_items;
		[SerializableField("items")]
		[Optional(notNull = true, generateDefault = true)]
		protected List<ItemModel> m_defaultItems = new List<ItemModel>();

		[SerializableField("attackerItems")]
		[Optional(notNull = true, generateDefault = true)]
		protected List<ItemModel> m_attackerItems = new List<ItemModel>();

		[SerializableField("eventItems")]
		[Optional(notNull = true, generateDefault = true)]
		public List<ItemModel> m_eventItems = new List<ItemModel>();

		/// <summary>
		/// Built lazily over this user; UpdateItems and SetupCollections replace it with a new
		/// Items instance.
		/// </summary>
		public Items items{
			get { return m_items ?? ( m_items = new Items(this) ); }
		}

		public List<ItemModel> defaultItems
		{
			get { return m_defaultItems; }
			set { m_defaultItems = value; }
		}

		public List<ItemModel> attackerItems
		{
			get { return m_attackerItems; }
			set { m_attackerItems = value; }
		}

		public List<ItemModel> eventItems
		{
			get { return m_eventItems; }
			set { m_eventItems = value; }
		}

		[SerializableField("capacity")]
		[TemporaryOptional(notNull = true, generateDefault = true)]
		protected StorageCapacityModel m_capacity;

		public StorageCapacityModel capacity {
			get { return m_capacity; }
		}

		[TemporaryOptional(notNull = true, generateDefault = true)]
		[SerializableField("layout")]
		protected LayoutInfoModel m_layout;
		public LayoutInfoModel layout { get { return m_layout; } }

		[SerializableField("otherAreaBuilding")]
		[Optional]
		protected List<OtherAreaBuildingModel> m_otherAreaBuilding = new List<OtherAreaBuildingModel> ();
		public List<OtherAreaBuildingModel> otherAreaBuilding { get { return m_otherAreaBuilding; } }

		[SerializableField("colorType")]
		[Optional]
		protected int m_colorType = 0;
		public int colorType {
			get { return m_colorType; }
			set { m_colorType = value; }
		}

		[SerializableField("buildingColor")]
		[Optional]
		protected ColorModel m_buildingColor;
		/// <summary>
		/// When no color was stored, the shared default color from ConstantsDef is returned instead
		/// of null.
		/// </summary>
		public ColorModel buildingColor { get { return m_buildingColor ?? ConstantsDef.Instance.defaultColor; } }

		[SerializableField("nameColor")]
		[Optional]
		protected ColorModel m_nameColor;
		public ColorModel nameColor { get { return m_nameColor ?? ConstantsDef.Instance.defaultColor; } }

		[SerializableField("isNpc")]
		[Optional]
		protected bool m_isNpc;
		public bool isNpc
		{
			get {
				return m_isNpc;
			}
		}

		[SerializableField("npcParameter")]
		[Optional]
		private NpcParameter m_npcParameter;
		public NpcParameter npcParameter
		{
			get {
				// When no parameter was stored, ConstantsDef's default NPC parameter is returned,
				// so callers always get an instance from ConstantsDef or the stored one.
				return m_npcParameter != null ? m_npcParameter : ConstantsDef.Instance.defaultNpcParameter;
			}
		}

		[SerializableField("acv")]
		[Optional]
		protected XorInt m_compatibilityVersion = 1;	// 互換性整合チェック用コード

		[SerializableField("passport")]
		[Optional]
		protected PassportModel m_passport;
		public PassportModel passport { get { return m_passport; }}

		[SerializableField("birth")]
		protected BirthModel m_birth = new BirthModel();
		public BirthModel birth { get { return m_birth; } set { m_birth = value; } }

		[SerializableField("rating")]
		protected RatingModel m_rating;
		public RatingModel rating { get { return m_rating; } }

		[TemporaryOptional]
		[SerializableField("attackerLevels")]
		protected AttackerLevels m_attackerLevels = new AttackerLevels();
		public AttackerLevels attackerLevels
		{
			get	{return m_attackerLevels; }
		}

		[SerializableField("screenEffect")]
		[Optional]
		protected XorInt m_screenEffect = 0;
		public int screenEffect { get { return m_screenEffect; } }

		[SerializableField("populationRanking")]
		[Optional]
		protected XorInt m_peopleRanking = 0;
		public int peopleRanking { get { return m_peopleRanking; } }

		/// <summary>
		/// みんなの街繁栄度での順位
		/// 1～
		/// </summary>
		[SerializableField("populationMyRank")]
		[Optional]
		protected XorInt m_peopleRank = 0;
		public int peopleRank
		{
			get { return m_peopleRank; }
			// A change to the rank marks the model dirty without recalculating population.
			set { m_peopleRank = value; SetDirty(isRecalculatePopulation: false);}
		}

		// 街の名前編集をする際に必要な金額
		[SerializableField("changeNameGold")]
		[Optional]
		protected XorInt m_changeNameGold = 0;
		public int changeNameGold { get { return m_changeNameGold; } }

		// 無料で変更できるか(マジックキャッスルかどうか)
		[SerializableField("changeNameFreeCount")]
		[Optional]
		protected XorInt m_changeNameFreeCount = -1;
		public int changeNameFreeCount { get { return m_changeNameFreeCount; } }

		[SerializableField("executeUpdatePeople")]
		[Optional]
		protected bool m_executeUpdatePeople = true;
		public bool executeUpdatePeople { get { return m_executeUpdatePeople; } }

		private Locker m_locker = new Locker().SetLabel("user");
		public Locker locker { get { return m_locker; } }

		// お知らせ数
		protected int m_notice = default;
		/// <summary>
		/// Increments of this value, such as the one in CompleteHunt, go through the setter and
		/// therefore mark the model dirty.
		/// </summary>
		public int notice { get { return m_notice; } set { m_notice = value; SetDirty(isRecalculatePopulation: false); } }
		//投稿を確認した数
		public int checkedNotice { get; set; } = default;
		public int snsNotice { get; set; }
		//ながれぼし数
		protected int m_citylog = default;
		public int citylog { get { return m_citylog; } set { m_citylog = value; SetDirty(isRecalculatePopulation: false); } }

		public bool follow { get; set; }
		public bool follower { get; set; }

		/// <summary>
		/// Read-only view of the serialized compatibility code, which starts at 1 when absent.
		/// </summary>
		public int compatibleVersion
		{
			get { return m_compatibilityVersion; }
		}

		public string region { get; set; }

		private List<Deck> m_decks;
		public List<Deck> decks
		{
			get { return m_decks; }
		}
		public void SetDeck(List<Deck> d) { m_decks = d; }
		public int selectDeckIndex { get; set; }
		/// <summary>
		/// Requires SetDeck to have been called and selectDeckIndex to be within the list;
		/// otherwise the indexer throws.
		/// </summary>
		public Deck deck
		{
			get { return m_decks[selectDeckIndex]; }
		}

		private int m_rank = 0;
		/// <summary>
		/// The early return when the value is unchanged means CHANGE_RANK is raised only on an
		/// actual change; this setter does not mark the model dirty.
		/// </summary>
		public int rank
		{
			get { return m_rank; }
			set
			{
				if (m_rank == value)
				{
					return;
				}

				m_rank = value;
				OnEvent(new Event(EventType.CHANGE_RANK));
			}
		}


		protected int m_starCoinRank = 0;
		public int starCoinRank
		{
			get
			{
				return m_starCoinRank;
			}
			set
			{
				m_starCoinRank = value;
                // Marks the model dirty but requests neither population recalculation nor
                // passive-skill update, so the next tick only refreshes the cache and emits ALL.
                SetDirty(false, false);
			}
		}

		public bool isInTutorial
		{
			get
			{
				// Reads the global tutorial controller rather than any state stored on this model.
				return TutorialController.Instance.processing;
			}
		}

		bool m_isDirty = false;
		bool m_isRecalculatePopulation = false;
		bool m_isUpdateAvailablePassiveSkill = false;

		/// <summary>
		/// 次のSetDirtyが来るまで人口は再計算されない
		/// </summary>
		/// <param name="isRecalculatePopulation"></param>
		public void SetDirty(bool isRecalculatePopulation = true, bool isUpdateAvailablePassiveSkill = true)
		{
			m_isDirty = true;
			// Each flag only ever rises until OnTick clears it: if it is false it takes the
			// argument, and if it is true it stays true. For example, SetDirty() followed by
			// SetDirty(false) leaves population recalculation requested, and so does the reverse
			// order.
			if(!m_isRecalculatePopulation || isRecalculatePopulation)
			{
				m_isRecalculatePopulation = isRecalculatePopulation;
			}
			if(!m_isUpdateAvailablePassiveSkill || isUpdateAvailablePassiveSkill)
			{
				m_isUpdateAvailablePassiveSkill = isUpdateAvailablePassiveSkill;
			}
		}

		Population m_population = new Population();
		public Population population
		{
			get { return m_population; }
		}
		/// <summary>
		/// Replaces the instance outright, so anything still holding the old Population keeps the
		/// stale object.
		/// </summary>
		public void SetPopulation(Population p) { m_population = p; }

		// 人口が増える速さ
		public ResourceDispatcher.Result electricity;
		public ResourceDispatcher.Result water;

		int m_contractableStaffNum = 3;
		public int contractableStaffNum
		{
			get { return m_contractableStaffNum; }
			set { m_contractableStaffNum = value; }
		}

		/// <summary>
		/// Goes through session, which is only assigned by Initialize or InitializeAsOther, so it
		/// cannot be used before one of them has run.
		/// </summary>
		public Executor<UserModel> executor { get { return session.executor; } }

		public UserModel GetProxyUser() { return this; }

		public AreaModel area { get; private set; }

		WeakReference<Buildings> m_buildings = new WeakReference<Buildings>(null);
		public Buildings buildings
		{
			get { return m_buildings.Target;}
			set { m_buildings.Target = value; }
		}

		public Missions missions { get; private set; }
		public List<Def<SceneDef>.Ref> scenes { get; set; }

		[Obsolete]
		public MiniMissions miniMissions { get; private set; }
		public Managers.TemporaryBuildings temporaryBuildings = new Managers.TemporaryBuildings();

		public Session session {
			get; private set;
		}

        /// 実行中のシーンID
		public HashSet<int> executingScenes = new HashSet<int>();
		#region Serialize

		/// <summary>
		/// Rebuilds the Items wrapper so it reflects the current default, attacker and event item
		/// lists.
		/// </summary>
		public void UpdateItems() {
			m_items = new Items(this);	
		}

		/// <summary>
		/// Creates fresh, empty storage, items, birth and capacity, overwriting any previous
		/// values; both full-setup constructors call it.
		/// </summary>
		private void SetupCollections()
		{
			m_storageBuildings = new StorageBuildings();
			m_items = new Items(this);
			m_birth = new BirthModel();
			m_capacity = new StorageCapacityModel();
		}

		#endregion

		public void UpdateEffectiveLevel()
		{
            // Copies the level reference as it is, so effectiveLevel matches level until this is
            // called again.
            m_effectiveLevel = m_level;
        }

		#region Initialize
		public void Initialize(Session s)
		{
			UpdateEffectiveLevel();
			session = s;
			// The area is looked up by this user, so the session must already know this user's
			// areas.
			area = s.areas.Get(this);
			buildings = s.buildings;
			missions = s.missions;
			scenes = s.scenes;
			notice = s.notice;
			// snsNotice becomes 1 only when a share screenshot model exists and can receive;
			// otherwise it is 0.
			snsNotice = (s.shareScreenShotModel != null && s.shareScreenShotModel.canReceive) ? 1 : 0;
			// Observableにできるはず
			if (buildings != null)
				buildings.OnEvent += HandleBuildingsEvent;

			if (missions != null)
			{
				// Missions are bound to this user before the first dirty tick, so mission checks
				// triggered later can reach user state.
				missions.Initialize(this);
			}
			if (storageBuildings != null)
			{
				// Storage capacity is taken from the deserialized capacity model at this point.
				storageBuildings.SetCapacity(capacity.buildingCapacity);
			}

			// 人口を計算
			population.Initialize(this,area);
			// シーンが切り替わるよー
			if (scenes != null && s.user.IsSameUser(this))
				OnEvent += CheckScene;
			// Scene and area checks are attached only for the session's own user; each call to
			// Initialize adds these handlers again.
			if (s.user.IsSameUser(this)) {
				OnEvent += CheckAreaOpen;
            }

			// A full dirty request with both flags set, so the first OnTick recomputes passive
			// skills and population.
			SetDirty();

			// CheckScene and CheckAreaOpen both ignore INITIALIZE for their unlock and refresh
			// work, so this event only reaches other listeners.
			Emit(EventType.INITIALIZE);
		}
		#endregion

		#region 他ユーザー
		/// <summary>
		/// Lighter setup for another player's town: no missions, scenes, effective level or event
		/// handlers beyond buildings, and population is computed immediately instead of waiting for
		/// a tick.
		/// </summary>
		public void InitializeAsOther(Session s)
		{
			session = s;
			buildings = s.buildings;
			area = s.areas.Get(this);

			buildings.OnEvent += HandleBuildingsEvent;

			// 人口を計算
			population.Initialize(this,area);
			population.Calculate(this, buildings);
		}

		public void fastForwardPeople(float speed){
			// The bias stays in effect until StopFastForward resets it to 0 and recalculates
			// population against the given buildings.
			population.tutorialBias = speed;
		}

		public void StopFastForward(Buildings b) {
			population.tutorialBias = 0;
			population.Calculate(this, b);
		}

		#endregion
		#region user要素の操作

		public void GetRewards(List<Reward> rewards, bool forceStorage = false)
		{
			// A null list is ignored; otherwise ForceApply or Apply runs for each reward, followed
			// by a single dirty mark without population recalculation.
			if (rewards == null)
			{
				return;
			}

			foreach (var reward in rewards)
			{
				if (forceStorage)
				{
					reward.ForceApply(this);
				}
				else
				{
					reward.Apply(this);
				}
			}

			SetDirty(isRecalculatePopulation: false);
		}
		#endregion

		public void CompleteHunt(HuntingModel hunt)
		{
			// Notices are counted only for the session's own user and only when the hunt has at
			// least one completion reward; HUNT_COMPLETE is emitted in every case, with the hunt
			// as its parameter.
			if (Session.current.self.IsSameUser(this) 
			    && hunt.completeReward != null 
			    && hunt.completeReward.Count > 0)
			{
				notice += 1; //お知らせ数を増やす
			}
			
			Emit(EventType.HUNT_COMPLETE, hunt);
		}

		// 毎回呼ばれるやつ
		public void InvokeEvents()
		{
			// Every ReleaseObstacleCondition in every mission is flagged incrementable before
			// TryFinish runs; ToList copies the mission values so the loop works on a snapshot.
			if (missions != null)
			{
				foreach (var m in missions.missionsAll.Values.ToList())
				{
					foreach (var c in m.def.completeConditions)
					{
						if (c is ReleaseObstacleCondition)
						{
							c.incrementable = true;
						}
					}
				}
				missions.TryFinish();
			}
		}
		public IEnumerable<BuildingModel> GetAffectedBuildings(IBuildingModel building, Vector2 pos, bool rot)
		{
			// Delegates directly to the current buildings collection.
			return buildings.GetAffectedBuildings(building, pos, rot);
		}
		public void OnTick(DateTime time)
		{
			if (m_isDirty)
			{
				// The dirty flag is cleared first, so any SetDirty raised by listeners during the
				// ALL event schedules a further pass on the next tick instead of being lost.
				m_isDirty = false;

				// The cache is refreshed before skill availability is recomputed, and again before
				// population, because the population calculation searches skills.
				if(m_isUpdateAvailablePassiveSkill)
				{
					CachedValueManager.defaultManager.Update();

					// スキルの有効状態の再計算
					buildings.UpdateAvailablePassiveSkill();

					//この下の人口計算でスキルの検索を行うので、CachedValueManager.defaultManager.Update()を呼ぶ

					m_isUpdateAvailablePassiveSkill = false;
				}

				if(m_isRecalculatePopulation)
				{
					CachedValueManager.defaultManager.Update();
					RecalculatePopulation();
					m_isRecalculatePopulation = false;
				}
				// A final refresh means ALL listeners see cached values computed after both the
				// skill and population steps.
				CachedValueManager.defaultManager.Update();

				Emit(EventType.ALL);
			}
		}

		/// 人口を再計算する
		/// 建設エリアを操作する前や、ギフトスキルの人口増を加算する前には再計算しておくこと
		public void RecalculatePopulation()
		{
			// Recalculates unconditionally, ignoring the dirty flags, so callers can force a fresh
			// value between ticks.
			population.Calculate(this, buildings);
		}

		/// <summary>
		/// Any buildings event, whatever its kind, requests a full refresh with population and
		/// passive skills on the next tick.
		/// </summary>
		private void HandleBuildingsEvent(Buildings.Event evt)
		{
			SetDirty();
		}

		public void OnPost()
		{
			SavePeople();
		}

		private void SavePeople()
		{
			// Copies the current population results into the area: people, maximum coin, increase
			// time and happening rate.
			area.people = population.currentAreaPeople;
			area.maxCoin = population.currentAreaMaxCoin;
			area.increaseTime = population.currentAreaIncreaseTime;
			area.happeningRate = population.innerAreaBoostTimeRate;
		}

		// シーンがあって、終わったらそれを消す
		public void CheckScene(Event evt)
		{
            // While the user is locked the whole handler is skipped, including removal of a
            // finished scene.
            if (this.IsLocked())
            {
                return;
            }
			if (evt.type == EventType.FINISH_SCENE)
			{
				// A FINISH_SCENE event whose parameter is not a SceneDef throws instead of being
				// ignored.
				var scene = evt.param as SceneDef;
				if (scene != null)
				{
					scenes.Remove(scene);
				}
				else
				{
					throw new InvalidOperationException("Scene not found");
				}
			}

			// Scene unlocking is skipped for INITIALIZE and START_TUTORIAL events and whenever the
			// session is offline.
			if (evt.type != EventType.INITIALIZE && evt.type != EventType.START_TUTORIAL && !Session.current.isOffline)
			{
				scenes.TryUnlockScene(this);
			}

		}

		public void CheckAreaOpen(Event evt)
		{
            if (this.IsLocked())
            {
                return;
            }
			// Uses the same event and offline filter as CheckScene before refreshing the area
			// arrow button.
			if (evt.type != EventType.INITIALIZE && evt.type != EventType.START_TUTORIAL && !Session.current.isOffline) {
			    GameUI.Instance.AreaDirectionArrowButton.RefreshAreaArrowButton();
            }
		}

		public void UpdateStorageInPvP()
		{
			// For the session's own user only UPDATE_RESERVED_STORAGE is raised and the move is
			// left to listeners; for other users displayable reserves are moved right away.
			if (this.IsSameUser(Session.current.user))
			{
				OnEvent(new Event(EventType.UPDATE_RESERVED_STORAGE));
			}
			else
			{
				if (reservedBuildings != null)
				{
					// ToList is needed because the single-item overload removes each reserve from
					// reservedBuildings, which would break a live enumeration of the same list.
					foreach (var reserve in reservedBuildings.Where(x=>x.displayable).ToList())
					{
						UpdateStorageInPvP(reserve);
					}
				}
			}
		}

		public void MoveAlreadyDisplayedReservedBuildings(DateTime lastUpdate)
		{
			if (reservedBuildings != null)
			{
				// Reserves that are displayable and were displayed before lastUpdate are added to
				// storage here, then removed afterwards by RemoveAll using the same predicate, so
				// the list is never modified during the loop.
				foreach (var reserve in reservedBuildings.Where(x => x.displayable && x.displayedAt < lastUpdate))
				{
					storageBuildings.Add(reserve.def, (int)reserve.count);
					firstTimeSkillBoostBuildingParams.Add(reserve.def.id);
				}
				reservedBuildings.RemoveAll(x => x.displayable && x.displayedAt < lastUpdate);
			}
		}

		public void UpdateStorageInPvP(ReservedStorageBuildingModel model)
		{
			// Count is truncated to int for storage; the skill-boost id is recorded only when
			// VersionContext.IsCompatibleWith(108) holds, whereas the batch method records it
			// unconditionally.
			storageBuildings.Add(model.def, (int)model.count);
			reservedBuildings.Remove(model);
			if (VersionContext.IsCompatibleWith (108))
			{
				firstTimeSkillBoostBuildingParams.Add(model.def.id);
			}
		}

		public void Emit(EventType type, object param = null)
		{
			// Wraps the type and optional parameter in an Event and invokes OnEvent.
			OnEvent(new Event(type, param));
		}

		/// <summary>
		/// Immutable pair of event type and optional parameter; ToString renders them as "type,
		/// param".
		/// </summary>
		public class Event
		{
            public Event(EventType type, object param = null)
            {
                this.type = type;
                this.param = param;
            }

            public EventType type { get; private set; }
			public object param { get; private set; }
			public override string ToString()
			{
				return string.Format("{0}, {1}", type, param);
			}
		}

		public TemporaryOperation Temporary() {
            // Prepare runs before the operation is returned, so callers receive it already set up.
            var result = new PopulationTemporaryOperation(this);
			result.Prepare();
			return result;
		}

		public static UserModel CreateFromMinimumUserModel(IUserRelationshipModel model)
		{
			// Built with the parameterless constructor, so storage, capacity and layout are left
			// unset.
			return new UserModel() {
				id = model.id,
				name = model.name,
				follow = model.follow,
				follower = model.follower,
				region = model.region
			};
		}

		public bool HasBuyableLimit(BuildingDef building, Session session, LevelDef _level = null)
		{
			// Returns true when a limit applies; the debug flag disables every limit.
			if (PresidentDebugCommands.IgnoreBuyableCount)
			{
				return false;
			}

			LevelDef userLevel = null;

            // In team-buying mode a user without a team counts as limited, and GetBuyableNum
            // returns 0 for the same case, so the two methods agree.
            if (session.areaSetting.buyableByTeam)
            {
                if (this.GetTeam() == null)
                {
                    return true;
                }

                userLevel = this.GetTeam().level.ToLevel();
            }
            else
            {
                userLevel = _level != null ? _level : this.level;
            }

            // int.MaxValue marks an unlimited count, so any other result means a limit applies.
            return LevelBuildingGroupDef.GetBuyableNum(buildings, storageBuildings, this, building, userLevel, otherAreaBuilding) != int.MaxValue;
        }

		public int GetBuyableNum(BuildingDef building, Session session, LevelDef _level = null)
		{
			// Mirrors HasBuyableLimit: the debug flag gives int.MaxValue, team mode without a team
			// gives 0, and otherwise the team level, the _level override or the user's own level
			// is used.
			if (PresidentDebugCommands.IgnoreBuyableCount)
			{
				return int.MaxValue;
			}

            LevelDef userLevel = null;

			if (session.areaSetting.buyableByTeam)
			{
                if(this.GetTeam() == null)
                {
                    return 0;
                }

				userLevel = this.GetTeam().level.ToLevel();
			}
			else
            {
				userLevel = _level != null ? _level : this.level;         
			}

			return LevelBuildingGroupDef.GetBuyableNum(buildings, storageBuildings, this, building, userLevel, otherAreaBuilding);
		}

		public AttackerLevelDef GetAttackerLevel(Def<AttackerDef>.Ref attacker)
		{
			return attackerLevels.GetAttackerLevel(attacker);
		}

		public void UpdateAttackerLevel(Def<AttackerDef>.Ref attacker, int level)
		{
			attackerLevels.UpdateAttackerLevel(attacker, level);
		}

		public bool IsOwnerOf(IBuildingModel building)
		{
			// Implementations that are not a BuildingModel are never owned, so they return false.
			var b = building as BuildingModel;
			return b != null && this.IsSameUser(b.user);
		}

		public override string ToString()
		{
			// For example, a user named Town with id 42 renders as Town#42.
			return string.Format("{0}#{1}", name, id);
		}

		protected bool Equals(Users.Ref user)
		{
			// Both overloads delegate identity to IsSameUser instead of comparing fields.
			return this.IsSameUser(user);
		}

		protected bool Equals(UserModel user)
		{
			return this.IsSameUser(user);
		}

		public static implicit operator Users.Ref(UserModel user)
		{
			// Returns the cached Reference, so repeated conversions of the same user give one Ref
			// instance.
			return user.Reference;
		}
	}
}
