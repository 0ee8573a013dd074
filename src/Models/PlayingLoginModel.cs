/*
 * Abstract base for logins made during play. It adds the deserialized self user, notice value,
 * exchange-request flag, settings, area abilities and store limit on top of LoginModel. Abilities
 * and store limit start as new empty objects, so they can be used even when the payload omits
 * them. compatibleVersion defaults to Env.compatibilityVersion, and MultiLoginModel overrides it.
 */
namespace President.Models
{
    using President.App;

    public abstract class PlayingLoginModel : LoginModel
    {
        [SerializableField("user")]
        protected UserModel m_self;
        [SerializableField("notice")]
        protected XorInt m_notice;
        [SerializableField("hasExchangeRequest")]
        [Optional]
        protected bool m_hasExchangeRequest;
        [SerializableField("setting")]
        protected SettingModel m_setting;
        [SerializableField("abilities", "範囲系アビリティ")]
        [Optional]
        protected AreaAbilities m_areaAbilities = new AreaAbilities();
        [SerializableField("storeLimit")]
        [Optional]
        protected StoreLimitModel m_storeLimit = new StoreLimitModel();

        /// <summary>
        /// Protected, so only subclasses can construct it.
        /// </summary>
        protected PlayingLoginModel()
        {
        }

        public override UserModel self
        {
            get { return m_self; }
        }

        public override AreaAbilities areaAbilities
        {
            get { return m_areaAbilities; }
        }

        public override int notice
        {
            get { return m_notice; }
        }

        public override bool hasExchangeRequest
        {
            get { return m_hasExchangeRequest; }
        }

        public SettingModel setting
        {
            get { return m_setting; }
        }

        public StoreLimitModel storeLimit
        {
            get { return m_storeLimit; }
        }

        public override int compatibleVersion
        {
            get { return Env.compatibilityVersion; }
        }
    }
}
