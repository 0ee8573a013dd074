/*
 * Area ability registered for MOVE_PRICE_CHANGE. It adds a "rate" value that is serialized as
 * XorInt and set through the full constructor. It has no other overrides.
 */
using System;


using UnityEngine;

namespace President.Models
{
    [SubClass(AreaAbilityType.MOVE_PRICE_CHANGE)]
    public class MovePriceChangeAbilityModel : AreaAbilityModel
    {
        [SerializableField("rate")]
        protected XorInt m_rate;

        public int rate
        {
            get { return m_rate; }
        }

        public MovePriceChangeAbilityModel()
        {
        }

        public MovePriceChangeAbilityModel(DateTime start, DateTime finish, RectArea area, string hash, UserModel user, int rate)
        : base(start, finish, area, hash, user)
        {
            // Converted implicitly from int to XorInt; there is no range check.
            m_rate = rate;
        }
    }
}
