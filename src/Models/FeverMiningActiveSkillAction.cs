/*
 * Applies a mining fever skill by adding the casting building's skill time to the current time and
 * setting that as the fever end on the target's mining. The target is then notified either through
 * a skill-invoke context or by a direct fever event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
    [PresidentAction(ActionType.BuildingSkill_miningFever)]
    public class FeverMiningActiveSkillAction : DoubleTargetActiveSkillAction<BuildingModel>
    {
        public FeverMiningActiveSkillAction() : base()
        {

        }

        public FeverMiningActiveSkillAction(BuildingModel building, BuildingModel target) : base (building, target)
        {

        }

        public override bool ExecuteImpl (UserModel user)
        {
            // When the casting building cannot be resolved, nothing happens, yet the action still
            // reports success.
            var building = GetPrimaryValue(user.buildings);

            if (building != null)
            {
                
                var skill   = building.activeSkill as President.Models.Skills.FeverMiningActiveSkill;
                var target  = GetSecondaryValue(user.buildings);
                var mining  = currentSession.minings.GetFromBuildingModel(target);

                // For example, a 30-minute skill time sets the fever to end 30 minutes from now.
                mining.SetFever(TimeProvider.time.Add(skill.skillParam.time));

                var targeting = new List<BuildingModel>();
                targeting.Add(target);

                var context = new President.Grid.SkillInvokeContext(building, targeting, () => {

                    target.Emit(BuildingModel.EventType.MINING_FEVER, null);

                }, null);

                // For manageable users the fever event is deferred inside the invoke context; for
                // others it is emitted at once.
                if( IsManageable(user))
                {
                    user.Emit (UserModel.EventType.SKILL_INVOKE, context);
                }
                else
                {
                    target.Emit(BuildingModel.EventType.MINING_FEVER, null);
                }
            }
            
            return true;
        }
    }
}
