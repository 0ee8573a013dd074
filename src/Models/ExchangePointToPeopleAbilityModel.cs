/*
 * Turns the growth value inherited from GrowBuildingAbilityModel into a shot count and a matching
 * multiplier, using the building's active skill only when it is an
 * ExchangePointToPeopleActiveSkill. ShotCount spends the value on rising costs, CalcCoefficient
 * raises the skill coefficient to that count and stores it, and Mul scales the stored value
 * further.
 */
namespace President.Models
{
    using System;
    using President.Models.Skills;

    /// <summary>
    /// 枠を使う事で人を増加させるアビリティモデル
    /// </summary>
    [SubClassAttribute(BuildingAbilityType.EXCHANGE_POINT_TO_PEOPLE)]
    public class ExchangePointToPeopleAbilityModel : GrowBuildingAbilityModel
    {
        /// <summary>
        /// 係数
        /// </summary>
        [SerializableField("pointCoefficient"), Optional]
        protected XorFloat m_coefficient = (XorFloat)1f;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExchangePointToPeopleAbilityModel()
        {
        }

        public float coefficient { get { return m_coefficient; } }

        /// <summary>
        /// 回数分の係数の計算をして取得
        /// </summary>
        /// <param name="building">建物モデル</param>
        /// <returns>係数</returns>
        public float CalcCoefficient(BuildingModel building)
        {
            float ret = 1f;

            var skill = building.activeSkill as ExchangePointToPeopleActiveSkill;
            if (null != skill)
            {
                // Example: 2 shots with a skill coefficient of 1.1 give 1.1 × 1.1 = 1.21; without
                // that skill the result is 1.
                var shot = this.ShotCount(building);
                for (int i = 0; i < shot; ++i)
                {
                    ret *= skill.coefficient;
                }
            }

            // The stored coefficient is overwritten, discarding anything Mul applied before.
            m_coefficient = ret; 

            return this.coefficient;
        }

        /// <summary>
        /// ショット回数を取得
        /// </summary>
        /// <param name="building">建物モデル</param>
        /// <returns>ショット回数</returns>
        public int ShotCount(BuildingModel building)
        {
            int count = 0;
            var skill = building.activeSkill as ExchangePointToPeopleActiveSkill;
            if (null != skill)
            {
                long val = m_value;
                long cost = 0;
                while (val > 0)
                {
                    // The first shot costs skillParam.value; each later shot costs the previous
                    // cost times peopleCoefficient, truncated to a whole number.
                    if (0 == count)
                    {
                        cost = skill.skillParam.value;
                    }
                    else
                    {
                        // 係数分計算.
                        cost = (long)(cost * (double)skill.skillParam.peopleCoefficient);
                    }
                    val -= cost;

                    // An overshoot of up to half the current cost still counts as a shot. Example:
                    // value 160, cost 100, factor 1: 60 is left after the first shot, then −40,
                    // and 40 is not over 50, so the count is 2.
                    if (val < 0 && Math.Abs(val) > (cost / 2)) { break; }

                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 係数を掛ける
        /// </summary>
        /// <param name="c">係数</param>
        public void Mul(float c)
        {
            m_coefficient = m_coefficient * c;
        }
    }
}
