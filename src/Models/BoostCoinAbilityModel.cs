/*
 * Ability model tagged BuildingAbilityType.INCREASE_COIN through SubClass. It holds nothing beyond
 * the start, finish and hash that TimeLimitAbilitModel stores.
 */
using System;

namespace President.Models
{
    [SubClass(BuildingAbilityType.INCREASE_COIN)]
    public class BoostCoinAbilityModel : TimeLimitAbilitModel
    {
        public BoostCoinAbilityModel()
        {
        }

        public BoostCoinAbilityModel(DateTime start, DateTime finish, string hash)
            : base(start, finish, hash)
        {
        }
    }
}
