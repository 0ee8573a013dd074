/*
 * Builds a text that tells how many supporting buildings of a given building carry a
 * TreasureHolderPassiveSkill of the configured type. The count replaces the <COUNT> marker in a
 * configurable description.
 */
using System;
using System.Linq;

using President.Models.Defs;

namespace President.Models.Skills.Passive
{
    [SubClass(PassiveSkillType.TREASURE_WATCH)]
    public class TreasureWatchPassiveSkill : BuildingPassiveSkill
    {
        [SerializableField("skillParam")]
        protected WatchSkillParam m_skillParam;

        //--------------------------------------------------------------------------

        public TreasureWatchPassiveSkill()
        { }

        public override SkillParam skillParam { get { return m_skillParam; } }

        public string GetWatchDescription(BuildingModel model)
        {
            // A null building yields an empty text instead of a count.
            if (model == null)
            {
                return string.Empty;
            }

            var type = m_skillParam.type;
            // This counts buildings, not skills, so a building with two matching holder skills
            // adds 1.
            var finded = model.supportings.Count(s => s.availablePassiveSkills.OfType<TreasureHolderPassiveSkill>().Any(p => p.GetTreasureType() == type));
            return m_skillParam.desc.Replace("<COUNT>", finded.ToString());
        }

        public class WatchSkillParam : SkillParam
        {
            /// <summary>
            /// This default text is used when the data gives no watchDescription, and it holds the
            /// &lt;COUNT&gt; marker.
            /// </summary>
            [Optional, SerializableField("watchDescription")]
            protected string m_desc = "効果範囲内に財宝が\n<COUNT>個あります";

            [Optional, SerializableField("type")]
            protected int m_type = 1;

            public WatchSkillParam() { }

            public string desc { get { return m_desc; } }
            public int type { get { return m_type; } }
        }
    }
}
