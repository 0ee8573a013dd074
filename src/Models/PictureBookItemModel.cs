/*
 * Read-only serialized entry of a picture book. It holds the entry's number, its translated name,
 * description and goal texts, its image and 3D model display settings, its next goal and reward,
 * and its reward progress counts. Most getters return a stored field. mobDef, modelScale and
 * nextReward derive their values from the raw fields. The three goal texts are serialized as
 * goalText1 to goalText3 and exposed as bronze, silver and gold.
 */
namespace President.Models
{
    using President.Models.Defs;
    using System.Runtime.CompilerServices;

    public class PictureBookItemModel
    {
        [SerializableField("id")]
        private XorInt m_id;
        [SerializableField("number")]
        private int m_number;
        /// <summary>
        /// Raw definition id; 0 means no mob, and mobDef returns null in that case.
        /// </summary>
        [SerializableField("mobId")]
        private int mobId;
        [SerializableField("name")]
        private TranslateModel m_name;
        [SerializableField("description")]
        private TranslateModel m_description;
        [SerializableField("extraNote"), TemporaryOptional]
        private TranslateModel m_extraNote;
        [SerializableField("imageName")]
        private string m_imageName;
        [SerializableField("backgroundName")]
        private string m_backgroundName;
        [SerializableField("modelName"), Optional]
        private string m_modelName;
        [SerializableField("modelOffsetX")]
        private int m_modelOffsetX;
        [SerializableField("modelOffsetY")]
        private int m_modelOffsetY;
        /// <summary>
        /// Stored in hundredths; modelScale divides by 100.
        /// </summary>
        [SerializableField("modelScale")]
        private int m_modelScale;
        [SerializableField("amount")]
        private int m_amount;
        [SerializableField("nextGoalType")]
        private string m_nextGoalType;
        [SerializableField("nextGoalValue")]
        private int m_nextGoalValue;
        [SerializableField("goalText1")]
        private TranslateModel m_bronzeGoalText;
        [SerializableField("goalText2")]
        private TranslateModel m_silverGoalText;
        [SerializableField("goalText3")]
        private TranslateModel m_goldGoalText;
        [SerializableField("nextRewardType")]
        private string m_nextRewardType;
        [SerializableField("nextRewardValue")]
        private int m_nextRewardValue;
        [SerializableField("releasedRewardCount")]
        private int m_releasedRewardCount;
        [SerializableField("receivedRewardCount")]
        private int m_receivedRewardCount;
        [SerializableField("hasUnopenedReward")]
        private bool m_hasUnopenedReward;

        public PictureBookItemModel()
        {
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int number
        {
            get
            {
                return this.m_number;
            }
        }

        public MobDef mobDef
        {
            get
            {
                // Looks the id up only when it is non-zero, so a missing mob gives null rather
                // than a lookup of 0.
                return (this.mobId != 0) ? Def<MobDef>.Get(this.mobId) : null;
            }
        }

        public string name
        {
            get
            {
                return this.m_name;
            }
        }

        public string description
        {
            get
            {
                return this.m_description;
            }
        }

        public string extraNote
        {
            get
            {
                return this.m_extraNote;
            }
        }

        public string imageName
        {
            get
            {
                return this.m_imageName;
            }
        }

        public string backgroundName
        {
            get
            {
                return this.m_backgroundName;
            }
        }

        public string modelName
        {
            get
            {
                return this.m_modelName;
            }
        }

        public int modelOffsetX
        {
            get
            {
                return this.m_modelOffsetX;
            }
        }

        public int modelOffsetY
        {
            get
            {
                return this.m_modelOffsetY;
            }
        }

        public float modelScale
        {
            get
            {
                // Example: a stored 150 becomes 1.5; any stored value is divided by 100 as a
                // float.
                return this.m_modelScale / 100f;
            }
        }

        public int amount
        {
            get
            {
                return this.m_amount;
            }
        }

        public string nextGoalType
        {
            get
            {
                return this.m_nextGoalType;
            }
        }

        public int nextGoalValue
        {
            get
            {
                return this.m_nextGoalValue;
            }
        }

        public string bronzeGoalText
        {
            get
            {
                return this.m_bronzeGoalText;
            }
        }

        public string silverGoalText
        {
            get
            {
                return this.m_silverGoalText;
            }
        }

        public string goldGoalText
        {
            get
            {
                return this.m_goldGoalText;
            }
        }

        public string nextRewardType
        {
            get
            {
                return this.m_nextRewardType;
            }
        }

        /// <summary>
        /// A new reward object is built on each access and carries no amount; the value stays in
        /// nextRewardValue.
        /// </summary>
        public Reward nextReward
        {
            get
            {
                if (this.m_nextRewardType == "GOLD")
                {
                    return new GoldReward();
                }
                if (this.m_nextRewardType == "COIN")
                {
                    return new CoinReward();
                }
                // Any type other than "GOLD" or "COIN", including null or differently cased text,
                // falls through to a battle point reward.
                return new BattlePointReward();
            }
        }

        public int nextRewardValue
        {
            get
            {
                return this.m_nextRewardValue;
            }
        }

        public int releasedRewardCount
        {
            get
            {
                return this.m_releasedRewardCount;
            }
        }

        public int receivedRewardCount
        {
            get
            {
                return this.m_receivedRewardCount;
            }
        }

        /// <summary>
        /// Read straight from the serialized field; nothing in this class changes it after loading.
        /// </summary>
        public bool hasUnopenedReward
        {
            get
            {
                return this.m_hasUnopenedReward;
            }
        }
    }
}
