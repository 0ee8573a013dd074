using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Serializer = President.Serializer;

#if cs
using System.Linq;
#else //if cs
#endif //if cs

namespace President.Models
{

    public partial class PlayerPrefsModel
    {
        private static Logger logger = new Logger("model");

        public bool isDirty
        {
            get;
            set;
        }
        [SerializableField("opening")]
        private bool m_opening;

        [SerializableField("agreement")]
        private bool m_agreement;

        [SerializableField("token"), Optional]
        private string m_token;

        [SerializableField("key"), Optional]
        private string m_key;

        [SerializableField("region"), Optional]
        private string m_region;

        [SerializableField("dbno"), Optional]
        private string m_dbno;

        [SerializableField("lastNewsId"), Optional]
        private int m_lastNewsId;

        [Obsolete, SerializableField("deck"), Optional]
        private Deck m_deck;

        /// <summary>
        /// シーン遷移時に都市データのプリロードの有効無効
        /// </summary>
        [SerializableField("preloadCityBundles"), Optional]
        private bool m_preloadCityBundles;

        /// <summary>
        /// 領土数欄で領土領地塊の非表示
        /// </summary>
        [SerializableField("hideAreaEffect"), Optional]
        private bool m_hideAreaEffect;

        public bool HideAreaEffect
        {
            get { return m_hideAreaEffect; }
            set { m_hideAreaEffect = value; }
        }

        /// <summary>
        /// フィールドで防衛施設の配置を保存
        /// </summary>
        [SerializableField("fieldSaveData"), Optional]
        private List<Common.EditSaveDataModel> m_fildSaveData;

        public List<Common.EditSaveDataModel> fieldSaveData
        {
            get { return m_fildSaveData; }
            set { m_fildSaveData = value; }
        }

        /// <summary>
        /// Houseで共有ボタンをなくしておきたいとき
        /// </summary>
        [SerializableField("hideShareCamera"), Optional]
        private bool m_hideShareCamera;

        [SerializableField("dontShowReview"), Optional]
        private bool m_dontShowReview;

        public bool hideShareCamera
        {
            get { return m_hideShareCamera; }
            set { m_hideShareCamera = value; }
        }

        public bool dontShowReview
        {
            get { return m_dontShowReview; }
            set { m_dontShowReview = value; }
        }

        /// <summary>
        /// マップ、地域の演出を実行するか
        /// </summary>
        [SerializableField("hideActiveSkillEffect"), Optional]
        protected bool m_hideActiveSkillEffect;

        /// <summary>
        /// LvupBallonを表示するか
        /// </summary>
        [SerializableField("viewLevelUpBalloon"), Optional]
        protected bool m_viewLevelUpBalloon;

        /// <summary>
        /// Achievementを表示するか
        /// </summary>
        [SerializableField("achievement"), Optional]
        protected bool m_achievement;

        public bool hideActiveSkillEffect
        {
            get { return m_hideActiveSkillEffect; }
            set { m_hideActiveSkillEffect = value; }
        }

        [SerializableField("isHighVisual"), Optional]
        protected bool m_isHighVisual = true;
        public bool isHighVisual
        {
            get { return m_isHighVisual; }
            set
            {
                m_isHighVisual = value;
                //if cs
                BuildingModel.UpdateLowerSetting(!m_isHighVisual);
                //if cs
            }
        }

        [SerializableField("skillBalloonEffect"), Optional]
        protected bool m_skillBalloonEffect = true;
        public bool skillBalloonEffect
        {
            get { return m_skillBalloonEffect; }
            set { m_skillBalloonEffect = value; }
        }

        public static bool isUIHighVisual
        {
            get
            {
                return PlayerPrefs.GetInt("PRESIDENT_UI_HIGHVISUAL", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("PRESIDENT_UI_HIGHVISUAL", value ? 1 : 0);
            }
        }

        public bool viewLevelUpBalloon
        {
            get { return m_viewLevelUpBalloon; }
            set { m_viewLevelUpBalloon = value; }
        }
        public bool achievement
        {
            get { return m_achievement; }
            set { m_achievement = value; }
        }
        public bool opening
        {
            get { return m_opening; }
            set { m_opening = value; }
        }

        public bool agreement
        {
            get { return m_agreement; }
            set { m_agreement = value; }
        }

        public bool preloadCityBundles
        {
            get { return m_preloadCityBundles; }
            set { m_preloadCityBundles = value; }
        }

        [SerializableField("lastCameraView")]
        private CameraPrefsModel m_cameraPrefs = new CameraPrefsModel();
        public CameraPrefsModel CameraPrefs
        {
            get { return m_cameraPrefs; }
            set { m_cameraPrefs = value; }
        }

        [SerializableField("storeNew")]
        private StoreNewArrivalItems m_newStoreItems = new StoreNewArrivalItems();
        public StoreNewArrivalItems newStoreItems
        {
            get { return m_newStoreItems; }
            set { m_newStoreItems = value; }
        }

        [SerializableField("storageNew"), Optional]
        private StorageNewArrivalItems m_newStorageItems = new StorageNewArrivalItems();
        public StorageNewArrivalItems newStorageItems
        {
            get { return m_newStorageItems; }
            set { m_newStorageItems = value; }
        }

        [SerializableField("shipping"), Optional]
        private ShippingItems m_shippingItems = new ShippingItems();
        public ShippingItems shippingItems
        {
            get { return m_shippingItems; }
            set { m_shippingItems = value; }
        }

        [Obsolete, SerializableField("lastStorageCount"), Optional]
        private XorInt m_lastStorageCount = 0;

        [SerializableField("bgmVolume")]
        private XorFloat m_bgmVolume = 0.8f;

        [SerializableField("seVolume")]
        private XorFloat m_seVolume = 0.8f;

        [SerializableField("push")]
        private bool m_push = true;


        [TemporaryOptional, SerializableField("pushPvP")]
        private bool m_pushPvP = true;

        [TemporaryOptional, SerializableField("savepower")]
        private XorFloat m_savePower = 1f;
        [TemporaryOptional, SerializableField("savememory")]
        private XorFloat m_saveMemory = 1f;

        [TemporaryOptional, SerializableField("level")]
        private XorInt m_level = 1;

        [Obsolete, SerializableField("insufficients"), Optional]
        private InsufficientResources m_insufficients = new InsufficientResources();

        [Obsolete]
        public InsufficientResources insufficients
        {
            get { return m_insufficients; }
            set { m_insufficients = value; }
        }

        public void SetInsufficients(int areaId, InsufficientResources ins)
        {
            m_insufficients = null;
            AreaInsufficients area = m_areaInsufficients.FirstOrDefault(a => a.m_areaId == areaId);
            if (area != null)
            {
                area.m_insufficient = ins;
            }
            else
            {
                area = new AreaInsufficients()
                {
                    m_areaId = areaId,
                    m_insufficient = ins,
                };
                m_areaInsufficients.Add(area);
            }
        }
        public InsufficientResources GetInsufficients(int areaId)
        {
            AreaInsufficients area = m_areaInsufficients.FirstOrDefault(a => a.m_areaId == areaId);
            if (area != null)
            {
                return area.m_insufficient;
            }
            else
            {
                area = new AreaInsufficients()
                {
                    m_areaId = areaId,
                    m_insufficient = new InsufficientResources(),
                };
                m_areaInsufficients.Add(area);
                return area.m_insufficient;
            }
        }

        [SerializableField("areaInsufficients"), Optional]
        private List<AreaInsufficients> m_areaInsufficients = new List<AreaInsufficients>();

        [Obsolete, SerializableField("decks"), Optional]
        private List<Deck> m_decks = new List<Deck>();

        // ExecOffenseで, tournamentId 毎に最後に選択した Deck CardIndex (編成インデックス)を保持します.
        [SerializableField("deckSelect"), Optional]
        private List<List<int>> m_deckSelect = new List<List<int>>();

        public class AreaInsufficients
        {
            [SerializableField("areaId")]
            public int m_areaId;
            [SerializableField("insufficients")]
            public InsufficientResources m_insufficient;
        }

        #region ServerParam

        [Obsolete]
        public Deck deck
        {
            get { return m_deck; }
            set { m_deck = value; }
        }
        public List<Deck> decks
        {
            get
            {
                if (m_decks.Count == 0 && m_deck != null && !m_deck.IsEmpty())
                {
                    m_decks.Add(m_deck);
                }
                m_deck = null;
                while (m_decks.Count < 3)
                {
                    m_decks.Add(new Deck());
                }
                return m_decks;
            }
            set { m_decks = value; }
        }

        // 入力された tournamentId に対する, 最後に選択した Deck Index
        // 対象記録が無い場合は, 最初のデッキを示す index: '0' を返します.
        public int GetSelectedDeckIndex(int tournamentId)
        {
            var deckSelect = m_deckSelect.FirstOrDefault(s => s != null && s.Count == 2 && s[0] == tournamentId);
            return deckSelect == null ? 0 : deckSelect[1];
        }

        // 入力された tournamentId, deck に対する, 選択した Deck Index を記録(上書き)します.
        public void AddSelectedDeckIndex(int tournamentId, int selectedIndex)
        {
            var deckSelect = m_deckSelect.FirstOrDefault(s => s != null && s.Count == 2 && s[0] == tournamentId);
            if (deckSelect != null)
            {
                deckSelect[1] = selectedIndex;
                m_deckSelect.Remove(deckSelect);
                m_deckSelect.Add(deckSelect);
            }
            else
            {
                if (m_deckSelect.Count > 10)
                {
                    m_deckSelect.RemoveAt(0);
                }
                m_deckSelect.Add(new List<int> { tournamentId, selectedIndex });
            }
        }
        #endregion

        #region Execution
        public void Save()
        {
            var secured = Cipher.EncryptRJ128ByteToString(Cipher.LOCAL_HASH, Cipher.LOCAL_IV_128, Serializer.Serialize(this));
            PlayerPrefs.SetString("SUSER", secured);
        }
        public static PlayerPrefsModel Load()
        {
            PlayerPrefsModel model = LoadFromSecured();
            if (model == null)
            {
                model = LoadFromNormal();
            }
            return model;
        }
        private static PlayerPrefsModel LoadFromSecured()
        {
            if (!PlayerPrefs.HasKey("SUSER"))
                return null;

            var secured = PlayerPrefs.GetString("SUSER", string.Empty);
            try
            {
                PlayerPrefsModel model = Serializer.Deserialize<PlayerPrefsModel>(Cipher.DecryptRJ128Byte(Cipher.LOCAL_HASH, Cipher.LOCAL_IV_128, secured));
                return model;
            }
            catch (Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
                return null;
            }



        }
        private static PlayerPrefsModel LoadFromNormal()
        {
            var json = PlayerPrefs.GetString("USER", string.Empty);

            if (json == string.Empty)
            {
                return new PlayerPrefsModel();
            }

            return Serializer.jsonSerializer.Deserialize<PlayerPrefsModel>(json, null);

        }

        public static void Delete()
        {
            PlayerPrefs.DeleteKey("USER");
            PlayerPrefs.DeleteKey("SUSER");
        }

        public void Apply(bool applyExpensive = true)
        {
            SingletonBehaviour<FramerateController>.Instance.SetMaxRate(SavePowerRate * 15f + 15f);
        }

        public float BGMVolume { get { return m_bgmVolume; } set { m_bgmVolume = value; } }
        public float SEVolume { get { return m_seVolume; } set { m_seVolume = value; } }
        public bool PushEnabled { get { return m_push; } set { m_push = value; } }
        public bool PushPvPEnabled { get { return m_pushPvP; } set { m_pushPvP = value; } }

        public float SavePowerRate { get { return m_savePower; } set { m_savePower = value; } }
        public float SaveMemoryRate { get { return m_saveMemory; } set { m_saveMemory = value; } }


        public int LastNewsId { get { return m_lastNewsId; } set { m_lastNewsId = value; } }
        public int Level { get { return m_level; } set { m_level = value; } }



        public string token { get { return m_token; } set { m_token = value; } }
        public string key { get { return m_key; } set { m_key = value; } }
        public string region { get { return string.IsNullOrEmpty(m_region) ? "near" : m_region; } set { m_region = value; } }
        public bool hasRegion { get { return !string.IsNullOrEmpty(m_region); } }

        public string dbno { get { return m_dbno; } set { m_dbno = value; } }
        #endregion
    }
}
