/*
 * Base class for attack-defense building skills; skillParam stays null unless a subclass overrides
 * it.
 */
using President.Models.Defs;

namespace President.Models.Skills.Passive
{
    public class AttackDefensePassiveSkill : BuildingPassiveSkill
    {
        public override BuildingPassiveSkill.SkillParam skillParam
        {
            get
            {
                return null;
            }
        }
    }
}
