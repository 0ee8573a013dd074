/*
 * Scales a passive skill's rate or value by those supporting buildings of a building that match
 * the configured matchers. GetMultipleValue sums a per-building weight from GetEffectedValue over
 * the matches, divides by m_multiple, floors the result, and applies m_min and m_max. GetRate and
 * GetValue then multiply that multiple by what a default T reads from skillParam. Subclasses only
 * choose the weight.
 */
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
    public abstract class MultipleBuildingPassiveSkill<T> : BuildingPassiveSkill where T : struct, IParamType
    {
        public class UpSkillParam : SkillParam
        {
            [Optional, SerializableField("buildings", "建物条件")]
            protected System.Collections.Generic.List<BuildingMatcher> m_buildingMatcheres;
            [SerializableField("min"), Optional]
            public int m_min = 0;
            [SerializableField("max"), Optional]
            public int m_max = int.MaxValue;
            [SerializableField("multiple"), Optional]
            public int m_multiple = 1;

            public System.Collections.Generic.List<BuildingMatcher> buildingMatcheres { get { return m_buildingMatcheres; } }
        }

        [SerializableField("skillParam", "パッシブスキルパラメーター")]
        protected UpSkillParam m_skillParam;

        //------------------------------------------------------------

        protected MultipleBuildingPassiveSkill()
        { }

        public override SkillParam skillParam { get { return this.m_skillParam; } }

        /// <summary>
        /// This is the weight of one matching supporting building. It is 1 here, so the total is
        /// just the number of matches.
        /// </summary>
        protected virtual long GetEffectedValue(BuildingModel sup)
        {
            return 1;
        }

        private int GetMultipleValue(BuildingModel self)
        {
            var matchers = m_skillParam.buildingMatcheres;
            // With no matchers the multiple is 0, so GetRate and GetValue both return 0.
            if (matchers.IsNullOrEmpty())
            {
                return 0;
            }

            var supporings = self.supportings.Where(sup => matchers.Any(m => m.Match(sup)));
            long effectedValue = supporings.Sum(m => this.GetEffectedValue(m));

            // For example, weights 4 and 6 sum to 10, and with multiple 3, floor(10 / 3) gives 3.
            int multiple = (int)Mathf.Floor(effectedValue / (float)m_skillParam.m_multiple);
            if (multiple >= m_skillParam.m_min)
            {
                // A multiple below m_min gives 0, not m_min. Otherwise it is capped at m_max, so a
                // max of 2 turns 3 into 2.
                return Mathf.Min(m_skillParam.m_max, multiple);
            }
            return 0;
        }

        public int GetRate(BuildingModel self)
        {
            var valueParam = new T();
            return valueParam.GetRate(this.skillParam) * this.GetMultipleValue(self);
        }

        public int GetValue(BuildingModel self)
        {
            var valueParam = new T();
            return valueParam.GetValue(this.skillParam) * this.GetMultipleValue(self);
        }
    }
}
