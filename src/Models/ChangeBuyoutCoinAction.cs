/*
 * Registers a timed ability that changes buyout amounts inside a rectangular area. The constructor
 * stores the area and a freshly generated hash. ExecuteImpl reads the duration from the building's
 * skill and adds a ChangeBuyoutRateAbilityModel to the session. The ability runs from the current
 * time until that time plus the duration.
 */
namespace President.Models
{
    using System;
    using UnityEngine;

    using MessagePack;

    using Grid;
    using President.Models.Skills;


    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_increaseBuyoutCoin, "範囲内の買収金額を２倍にする")]
    public class ChangeBuyoutCoinAction : ActiveSkillAction
    {
        [SerializableField("area")]
        protected RectArea m_area;

        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        public ChangeBuyoutCoinAction() : base()
        {
        }

        public ChangeBuyoutCoinAction(BuildingModel building, RectArea area) : base(building)
        {
            m_area = area;
            // The hash is generated once, when the action is created, and serialized with it, so
            // execution reuses this same identifier.
            m_abilityHash = HashGenerator.defaultGenerator.Generate();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var buliding = GetValue(user.buildings);
            var skill = buliding.activeSkill as ChangeBuyoutcoinRangeSkill;

            // Example: with a skill time of one hour, the ability covers from now until one hour
            // later.
            var model = new ChangeBuyoutRateAbilityModel(TimeProvider.time, TimeProvider.time.Add(skill.skillParam.time),
                m_area, m_abilityHash, user);
            Session.current.abilities.Add(model);
            return true;
        }
    }
}
