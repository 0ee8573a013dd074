/*
 * Ability model tagged BuildingAbilityType.INCREASE_PRODUCT_ITEM through SubClass. It adds no
 * fields and relies on TimeLimitAbilitModel for its start, finish and hash.
 */
using System;

namespace President.Models
{
    [SubClass(BuildingAbilityType.INCREASE_PRODUCT_ITEM)]
    public class BoostProductAbilityModel : TimeLimitAbilitModel
    {
        public BoostProductAbilityModel()
        {
        }

        public BoostProductAbilityModel(DateTime start, DateTime finish, string hash)
            : base(start, finish, hash)
        {
        }
    }
}
