/*
 * Ability model tagged BuildingAbilityType.SILENCE through SubClass. It adds nothing beyond
 * TimeLimitAbilitModel's start, finish and hash.
 */
using System;

namespace President.Models
{
    [SubClass(BuildingAbilityType.SILENCE)]
    public class SilenceAbilityModel : TimeLimitAbilitModel
    {
        public SilenceAbilityModel()
        {
        }

        public SilenceAbilityModel(DateTime start, DateTime finish, string hash)
            : base(start, finish, hash)
        {
        }
    }
}
