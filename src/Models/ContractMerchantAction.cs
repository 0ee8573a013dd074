/*
 * Starts a merchant contract by adding a timed ability to the session. The ability runs from the
 * current time until the current time plus the skill's duration, and it is tied to the user and a
 * fixed hash.
 */
using System;

namespace President.Models
{
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.BuildingSkill_collectCoinCommercialLogout, "商人契約時")]
    public class ContractMerchantAction : ActiveSkillAction
    {
        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        public ContractMerchantAction()
        {
        }

        public ContractMerchantAction(BuildingModel building)
            : base(building)
        {
            // The hash is made once at construction and kept in a serialized field. Running a
            // deserialized copy of the action therefore reuses the same hash instead of generating
            // a new one.
            m_abilityHash = HashGenerator.defaultGenerator.Generate();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);
            var skill = building.activeSkill as President.Models.Skills.CollectCoinWhileLogout;
            // The end time is the start time plus skillParam.time, and the start is read from the
            // same TimeProvider.time value.
            var ability = new ContractMerchantAbilityModel(TimeProvider.time, TimeProvider.time.Add(skill.skillParam.time), m_abilityHash, user);
            Session.current.abilities.Add(ability);
            return true;
        }
    }

    static class ContractMerchantActionExtensions
    {
        public static ContractMerchantAction ContractMerchant(this IHasUserExecutor user, BuildingModel building)
        {
            return user.Execute(new ContractMerchantAction(building));
        }
    }
}
