/*
 * Login state for a multiplayer area, filled by deserialization and exposed through the overrides
 * that PlayingLoginModel and LoginModel declare. Most lists start empty, so optional keys that are
 * absent still give usable collections. Buyouts instead falls back to a new Buyouts on each read.
 * Insufficient resources arrive as a raw byte buffer and are decoded in OnDeserialize, which
 * relies on the fields already being populated. The notification getter stamps the area's end time
 * onto the notification each time it is read, and compatibleVersion comes from the area setting
 * rather than the environment.
 */
namespace President.Models
{
    using President.Models.Defs;
    using President.Tutorial;
    using System;
    using System.Collections.Generic;

    public class MultiLoginModel : PlayingLoginModel, IDeserializationHandler
    {
        [SerializableField("multiAreaId")]
        [TemporaryOptional]
        protected int m_multiAreaId;
        [SerializableField("others")]
        protected List<UserModel> m_otherUsers;
        [SerializableField("buyouts", "支社と買収建物のHashリスト")]
        [Optional]
        protected Buyouts m_buyouts;
        [SerializableField("eventPanel", "イベントパネル")]
        [Optional]
        protected EventPanelDataModel m_eventPanel;
        [SerializableField("areaSetting", "エリアの設定")]
        protected AreaSettingModel m_areaSetting;
        [SerializableField("localNotification", "終了前の通知")]
        [Optional]
        protected MultiLocalNotificationModel m_notification;
        /// <summary>
        /// Transfer buffer for the serialized insufficient-resources data, which OnDeserialize
        /// decodes.
        /// </summary>
        [SerializableField("insufficientResources")]
        [Optional]
        protected byte[] m_insufficientResourcesBuffer;
        /// <summary>
        /// Not serialized. It starts as an empty InsufficientResources, so insufficients is
        /// non-null even when no buffer arrives.
        /// </summary>
        private InsufficientResources m_insufficientResources = new InsufficientResources();
        [SerializableField("alreadyFinished")]
        [Optional]
        protected bool m_finished;
        [SerializableField("teams")]
        [Optional]
        protected Teams m_teams = new Teams();
        [SerializableField("lastProgressAt", "最後に途中結果を更新した時刻")]
        [Optional]
        protected DateTime m_lastProgressAt;
        [SerializableField("areaGrowings", "不可侵領域")]
        [Optional]
        protected List<AreaGrowing> m_areaGrowings = new List<AreaGrowing>();
        [SerializableField("reserves")]
        [Optional]
        protected List<Reservation> m_reservations = new List<Reservation>();
        /// <summary>
        /// Not marked for serialization and never reassigned here, so missions is the Missions
        /// built with true, not one filled from the payload.
        /// </summary>
        protected Missions m_missions = new Missions(true);
        [SerializableField("help")]
        [Optional]
        protected string m_helpPath;
        [SerializableField("scenes")]
        protected List<Def<SceneDef>.Ref> m_scenes = new List<Def<SceneDef>.Ref>();
        /// <summary>
        /// Not serialized; miniMissions hands back this initial empty instance.
        /// </summary>
        [Obsolete]
        protected MiniMissions m_miniMissions = new MiniMissions();
        [SerializableField("inviolableAreas", "不可侵領域")]
        [Optional]
        protected List<InviolableArea> m_inviolableAreas = new List<InviolableArea>();
        [Obsolete]
        protected List<ChanceEvent> m_chanceEvents = new List<ChanceEvent>();
        /// <summary>
        /// Defaults to the PVP_EVENT_0001 instructions asset when the payload omits the key.
        /// </summary>
        [SerializableField("instructions", "初回演出のInstructions")]
        [Optional]
        protected SerializableAsset<Instructions>.Ref m_instructions = new SerializableAsset<Instructions>.Ref("PVP_EVENT_0001");
        [SerializableField("messages", "ログ")]
        [Optional]
        protected List<LogModel> m_logs = new List<LogModel>();

        public MultiLoginModel()
        {
        }

        public int multiAreaId
        {
            get { return m_multiAreaId; }
        }

        public override List<UserModel> otherUsers
        {
            get { return m_otherUsers; }
        }

        public override MiniMissions miniMissions
        {
            get { return m_miniMissions; }
        }

        public override List<InviolableArea> inviolableAreas
        {
            get { return m_inviolableAreas; }
        }

        public override Buyouts buyouts
        {
            // When no buyouts were sent, each read creates a fresh empty Buyouts, so changes made
            // to the returned object are not kept between reads.
            get { return m_buyouts ?? new Buyouts(); }
        }

        public override EventPanelDataModel eventPanel
        {
            get { return m_eventPanel; }
        }

        public override List<ChanceEvent> chanceEvents
        {
            get { return m_chanceEvents; }
        }

        public override Instructions instructions
        {
            // The asset reference is resolved only when read, and a null reference gives null.
            get { return m_instructions == null ? null : m_instructions.value; }
        }

        public override AreaSettingModel areaSetting
        {
            get { return m_areaSetting; }
        }

        public List<LogModel> logs
        {
            get { return m_logs; }
        }

        public MultiLocalNotificationModel notification
        {
            get
            {
                // The invoke date is recomputed from m_areaSetting.endAt on every read, so a
                // changed end time is picked up without any extra call. A payload with no
                // notification returns null.
                if (m_notification != null)
                {
                    m_notification.SetEndTime(m_areaSetting.endAt);
                }
                return m_notification;
            }
        }

        public override InsufficientResources insufficients
        {
            get { return m_insufficientResources; }
        }

        public override Teams teams
        {
            get { return m_teams; }
        }

        public override List<AreaGrowing> areaGrowings
        {
            // Only a null list falls back to areaSetting.areaGrowings; an empty list is returned
            // as it is.
            get { return m_areaGrowings == null ? this.areaSetting.areaGrowings : m_areaGrowings; }
        }

        public override bool finished
        {
            get { return m_finished; }
        }

        public override List<Reservation> reservations
        {
            get { return m_reservations; }
        }

        public override DateTime lastProgressAt
        {
            get { return m_lastProgressAt; }
        }

        public string helpPath
        {
            get { return m_helpPath; }
        }

        public override int compatibleVersion
        {
            // Unlike PlayingLoginModel, which uses Env.compatibilityVersion, this version is read
            // from the area setting.
            get { return areaSetting.compatibleVersion; }
        }

        public override Missions missions
        {
            get { return m_missions; }
        }

        public override List<Def<SceneDef>.Ref> scenes
        {
            get { return m_scenes; }
        }

        public override bool isMulti
        {
            // Always true, marking this login as a multiplayer one.
            get { return true; }
        }

        public virtual void OnDeserialize()
        {
            if (m_insufficientResourcesBuffer != null)
            {
                // Replaces the empty default only when a buffer was received; otherwise the
                // instance from the initializer stays in place.
                m_insufficientResources = Serializer.Deserialize<InsufficientResources>(m_insufficientResourcesBuffer);
            }
        }
    }
}
