/*
 * Marks a building as holding a treasure of a configured type. GetTreasureType exposes that type,
 * so TreasureWatchPassiveSkill can count holders among a building's supporting buildings.
 */
using President.Models.Defs;

namespace President.Models.Skills.Passive
{
    [SubClass(PassiveSkillType.TREASURE_HOLDER)]
    public class TreasureHolderPassiveSkill : BuildingPassiveSkill
    {
        [SerializableField("skillParam")]
        protected HolderSkillParam m_skillParam;

        //--------------------------------------------------------------------------

        public TreasureHolderPassiveSkill()
        { }

        public override SkillParam skillParam { get { return m_skillParam; } }

        public int GetTreasureType()
        {
            return m_skillParam.type;
        }

        public class HolderSkillParam : SkillParam
        {
            /// <summary>
            /// Defaults to 1 when the data omits type, which matches the watch skill's default.
            /// </summary>
            [SerializableField("type"), Optional] protected int m_type = 1;
            public HolderSkillParam() { }
            public int type { get { return m_type; } }
        }
    }
}
