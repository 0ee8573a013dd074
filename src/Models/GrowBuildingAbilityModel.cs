/*
 * Base class for growth abilities, holding a long value that SetValue writes together with the
 * start time.
 */
namespace President.Models
{
    using System;
    using President.Models.Skills;

    /// <summary>
    /// 建物の生長系アビリティのモデル
    /// </summary>
    public class GrowBuildingAbilityModel : BuildingAbilityModel
    {
        /// <summary>
        /// 係数
        /// </summary>
        [SerializableField("coefficient", ""), Optional]
        protected XorLong m_value = 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GrowBuildingAbilityModel()
        {
            // The completion time starts at DateTime.MaxValue, so a new ability has no completion
            // date.
            this.m_completedAt = DateTime.MaxValue;
        }

        public long value { get { return this.m_value; } }

        public void SetValue(DateTime time, long v)
        {
            this.m_startedAt = time;
            this.m_value = v;
        }
    }   
}
