/*
 * Time-limited ability tagged SKILL_PRICE_INCREASING that carries a multiplier starting at 1.0.
 */
using System;

namespace President.Models
{
    [SubClass(BuildingAbilityType.SKILL_PRICE_INCREASING)]
    public class SkillPriceIncreasingAbilityModel : TimeLimitAbilitModel
    {
        [Optional, SerializableField("coefficient")]
        protected XorFloat m_coefficient = 1.0f;

        public SkillPriceIncreasingAbilityModel()
        {
        }

        public SkillPriceIncreasingAbilityModel(DateTime start, DateTime finish, string hash)
            : base(start, finish, hash)
        {
        }

        public float coefficient
        {
            get
            {
                return (float)this.m_coefficient;
            }
        }

        /// <summary>
        /// Scales the coefficient cumulatively: calling it with 1.5 and then 2 turns 1.0 into 3.0.
        /// </summary>
        public void Mul(float c)
        {
            this.m_coefficient = (float)this.m_coefficient * c;
        }
    }
}
