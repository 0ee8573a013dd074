/*
 * Invokes one active skill from the user's unlocked buildings whose skill is open to NPCs and
 * currently invocable.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace President.Models.Npc
{
    [SubClass(StrategyType.INVOKE_ACTIVE_SKILL)]
    public class InvokeActiveSkillStrategy : Strategy
    {
        protected IEnumerable<BuildingModel> GetInvocables() { 
            return context.user.buildings.activeSkillBuildings.GetAll()
                .Unlocked()
                .Where(x => x.activeSkill.availableForNpc)
                .Where(x => x.CanInvokeActiveSkill(context.user) && x.activeSkill.IsInvocable(context.user, x));
        }

        public override float GetWeight()
        {
            if (!GetInvocables().Any()) return 0;
            return 1;
        }

        public override Strategy.NpcAction TakeImpl()
        {
            // This further requires that the skill would have an effect. So the weight can be 1
            // while this returns nothing.
            var building = GetInvocables().FirstOrDefault(x => x.activeSkill.HasEffect(context.user, x));

            if (building == null) return Strategy.Nothing;

            return new Strategy.NpcAction("buyout", () => {
                building.activeSkill.Invoke(context.user, building);
            }, 1f);
        }
    }
}
