/*
 * Base for every login payload. The serializer fills the shared town state into protected fields,
 * each with a getter: areas, buildings, happenings, events, collections such as minings and
 * fishings, and lab parameter ids. Subclasses must supply self and compatibleVersion, and they may
 * override a group of virtual members whose base versions return empty objects, zero, false or
 * null. DeriveSession starts a Session from this model, and Duplicate gives subclasses a deep copy
 * of a UserModel.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// ログインモデル 
    /// カウンターリセットの時はこのモデルになる
    /// </summary>
    public abstract class LoginModel : IHasCompatibleVersion
    {
        /// <summary>
        /// The only serialized field in this class with a public setter, so areas can be replaced
        /// after loading.
        /// </summary>
        [SerializableField("areas")]
        protected Areas m_areas;

        public Areas areas { get { return m_areas; } set { m_areas = value; } }
        
        [SerializableField("buildings")]
        protected Buildings m_buildings;

        public Buildings buildings { get { return m_buildings; } }

        /// <summary>
        /// まだ発動していないハプニング
        /// </summary>
        [SerializableField("reservedHappenings")]
        protected List<HappeningReservedModel> m_reservedHappening; 
        public List<HappeningReservedModel> reservedHappening { get { return m_reservedHappening; } }

        /// <summary>
        /// 発動中のハプニング
        /// </summary>
        [SerializableField("happenings")]
        protected Happenings m_happenings; public Happenings happenings { get { return m_happenings; } }
        /// <summary>
        /// Defaults to 1.0, so time runs at normal speed when the response omits it.
        /// </summary>
        [SerializableField("timeScale")]
        [Optional]
        protected XorFloat m_timeScale = 1.0f;
        public float timeScale { get { return m_timeScale; } }
        /// <summary>
        /// おまけで配れるサプライズ
        /// </summary>
        [SerializableField("surprise")]
        [Optional]
        protected SurpriseModel m_surprise; public SurpriseModel surprise { get { return m_surprise; } }

        /// <summary>
        /// このログインの環境シーケンスバージョン番号 
        /// </summary>
        [SerializableField("version", "シーケンス")]
        protected XorInt m_version; public int version { get { return m_version; } }

        /// <summary>
        /// ハプニング同時発生数
        /// </summary>
        [SerializableField("happeningMaxNum", "ハプニング同時発生数")]
        [TemporaryOptional]
        protected XorInt m_happeningMaxNum; public int happeningMaxNum { get { return m_happeningMaxNum; } }

        /// <summary>
        /// 設置面積からのハプニング上限
        /// </summary>
        [SerializableField("happeningCoefficient", "設置面積からのハプニング上限")]
        [TemporaryOptional]
        protected XorFloat m_happeningCoefficient; public float happeningCoefficient { get { return m_happeningCoefficient; } }

        /// <summary>
        /// チャット発言
        /// </summary>
        [SerializableField("chatMessages")]
        [Optional]
        protected List<ChatMessage> m_chatMessages = new List<ChatMessage>(); public List<ChatMessage> chatMessages { get { return m_chatMessages; } }

        /// <summary>
        /// ハンティングイベント
        /// </summary>
        [SerializableField("hunt")]
        [Optional]
        protected HuntingModel m_hunt;
        public HuntingModel hunt { get { return m_hunt; } }

        /// <summary>
        /// This and the following optional collections start as empty instances, so they are
        /// non-null unless the serializer assigns null.
        /// </summary>
        [SerializableField("minings")]
        [Optional]
        protected Minings m_mining = new Minings(); public Minings minings { get { return m_mining; } }

        [SerializableField("fishings")]
        [Optional]
        protected Fishings m_fishings = new Fishings(); public Fishings fishings { get { return m_fishings; } }

        [SerializableField("remodels")]
        [Optional]
        protected Remodels m_remodels = new Remodels(); public Remodels remodels { get { return m_remodels; } }

        [SerializableField("stations")]
        [Optional]
        protected Stations m_stations = new Stations(); public Stations stations { get { return m_stations; } }

        /// <summary>
        /// スペシャルイベントの時間情報
        /// </summary>
        [SerializableField("events")]
        [Optional]
        protected Events m_events;
        public Events events { get { return m_events; } }

        [Optional]
        [SerializableField("update")]
        protected string m_updateMessage; public string updateMessage { get { return m_updateMessage; } }

        /// <summary>
        /// Has no initializer, so it is null when not filled.
        /// </summary>
        [TemporaryOptional]
        [SerializableField("finishedCaptures")]
        protected List<int> m_finishedCaptures;
        public List<int> finishedCaptures { get { return m_finishedCaptures; } }

        /// <summary>
        /// デフェンスミッションの状況
        /// </summary>
        [Optional]
        [SerializableField("defClear")]
        protected bool m_defClear;

        public bool defClear { get { return m_defClear; } }

        /// <summary>
        /// Starts as an empty Attackers instance when the key is missing.
        /// </summary>
        [Optional]
        [SerializableField("attackers")]
        protected Attackers m_attackers = new Attackers(); 
        public Attackers attackers { get { return m_attackers; } }

        [SerializableField("developLaboParamIds")]
        [Optional]
        protected List<int> m_developLaboParamIds = new List<int>();
        public List<int> developLaboParamIds { get { return m_developLaboParamIds; } }

        [Optional]
        [SerializableField("recycleLaboParamIds")]
        protected List<int> m_recycleLaboParamIds = new List<int>();
        public List<int> recycleLaboParamIds { get { return m_recycleLaboParamIds; } }

        #region abstract
        
        /// <summary>
        /// Subclasses decide which user owns the loaded town.
        /// </summary>
        public abstract UserModel self { get; }
        /// <summary>
        /// Needed by IHasCompatibleVersion; the subclasses shown take it from self.
        /// </summary>
        public abstract int compatibleVersion { get; }

        #endregion

        #region virtual

        /// <summary>
        /// By default the acting user is the town owner; visiting subclasses override it with a
        /// separate copy.
        /// </summary>
        public virtual UserModel user { get { return self; } }
        /// <summary>
        /// Like the other virtual defaults here, this builds a new object on each access, so
        /// changes made to the result are not kept.
        /// </summary>
        public virtual AreaAbilities areaAbilities { get { return new AreaAbilities(); } }
        public virtual List<InviolableArea> inviolableAreas { get { return new List<InviolableArea>(); } }
        public virtual List<UserModel> otherUsers { get { return new List<UserModel>(); } }
        public virtual Buyouts buyouts { get { return new Buyouts(); } }
        public virtual EventPanelDataModel eventPanel { get { return new EventPanelDataModel(); } }
        public virtual List<ChanceEvent> chanceEvents { get { return new List<ChanceEvent>(); } }
        /// <summary>
        /// Unlike most of the defaults, this returns null, so callers of the base version must
        /// handle null.
        /// </summary>
        public virtual Tutorial.Instructions instructions { get { return null; } }
        public virtual AreaSettingModel areaSetting { get { return new AreaSettingModel(); } }
        /// <summary>
        /// Builds a new Missions on each call, passing true to its constructor.
        /// </summary>
        public virtual Missions missions { get { return new Missions(true); } }
        public virtual List<Def<SceneDef>.Ref> scenes { get { return new List<Def<SceneDef>.Ref>(); } }
        public virtual List<GameUIElement.Behaviour> lockUIs { get { return new List<GameUIElement.Behaviour>(); } }
        public virtual bool isMulti { get { return false; } }
        public virtual bool isPseudo { get { return false; } }
        public virtual int notice { get { return 0; } }
        public virtual bool hasExchangeRequest { get { return false; } }
        public virtual int newsId { get { return 0; } }
        public virtual MiniMissions miniMissions { get { return new MiniMissions(); } }
        public virtual InsufficientResources insufficients { get { return new InsufficientResources(); } }
        public virtual Teams teams { get { return new Teams(); } }
        /// <summary>
        /// Returns DateTimeUtil.Never when a subclass supplies no progress time.
        /// </summary>
        public virtual DateTime lastProgressAt { get { return DateTimeUtil.Never; } }
        /// <summary>
        /// Also null by default, not an empty list.
        /// </summary>
        public virtual List<Models.AreaGrowing> areaGrowings { get { return null; } }
        public virtual bool finished { get { return false; } }
        public virtual List<Reservation> reservations { get { return new List<Reservation>(); } }

        #endregion

        /// <summary>
        /// カウンターリセット用に続けて作るSessionを派生させる
        /// </summary>
        /// <returns></returns>
        public Session DeriveSession()
        {
            // The Session takes this model, and Initialize must run before it is returned.
            Session session = new Session(this);
            session.Initialize();

            return session;
        }

        /// <summary>
        /// UserModelのdeepcopy
        /// 同階層のモデルは別の実体を持つ
        /// </summary>
        protected UserModel Duplicate(UserModel user)
        {
            // Deep copies by serializing the user and deserializing the result into a new
            // UserModel, so nested models are new objects as well.
            return ObjSerializer.Deserialize<UserModel>(new DeserializationRoot(ObjSerializer.Serialize(user)));
        }
    }
}
