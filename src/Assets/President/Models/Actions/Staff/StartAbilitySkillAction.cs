/*
 * Generic base for skills that attach a timed ability of type T to the building that uses the
 * skill. The constructor fixes an ability hash. ExecuteImpl then either creates a T with that hash
 * or refreshes the building's existing T, with a window from the current time to the current time
 * plus the subclass's GetTimeLimit. Building and user events are raised afterwards so listeners
 * can react.
 */
using System.Linq;

using President;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace Assets.President.Models.Actions.Staff
{
    /// <summary>
    /// スキルで能力追加。 スキル使用者は建物
    /// </summary>
    public abstract class StartAbilitySkillAction<T> : ActiveSkillAction where T : TimeLimitAbilitModel, new()
    {
        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        protected abstract ScalableTimeSpan GetTimeLimit(BuildingActiveSkill skill);

        protected StartAbilitySkillAction()
        {
        }
        protected StartAbilitySkillAction(BuildingModel building)
            : base(building)
        {
            // Reusing an existing T's hash makes a repeated use refresh the same ability; a fresh
            // hash is made only when the building has none.
            var ability = building.abilities.OfType<T>().FirstOrDefault();
            m_abilityHash = ability != null ? ability.hash : HashGenerator.defaultGenerator.Generate();
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var target = GetValue(user.buildings);

            if(target != null)
            {
                // The ability change and BUILDING_ABILITY happen inside this Modify scope, and
                // SKILL_INVOKE follows once it closes.
                using (var bm = user.buildings.Modify(target, true))
                {
                    var timeLimit = GetTimeLimit(target.activeSkill);

                    var partialModel = target.abilities.OfType<T>().FirstOrDefault();

                    // Effects are read by casting the active skill, so it must be a
                    // BuildingAbilityBuildingActiveSkill. For example, time 100 with a limit of 30
                    // gives a window of 100 to 130.
                    var newParams = ((target.activeSkill as BuildingAbilityBuildingActiveSkill).GetEffects());

                    if (partialModel == null)
                    {
                        partialModel = new T();
                        partialModel.UpdateStatus(m_abilityHash, time, time + timeLimit, newParams);
                        target.abilities.Add(partialModel);
                    }
                    else
                    {
                        partialModel.UpdateStatus(m_abilityHash, time, time + timeLimit, newParams);
                    }
                    target.Emit(BuildingModel.EventType.BUILDING_ABILITY);
                }
                user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(target));
            }
            currentSession.SetDirty();
            return true;
        }

    }

}
