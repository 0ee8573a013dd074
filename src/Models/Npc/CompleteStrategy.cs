/*
 * NPC strategy that, when any building can be completed, chooses one of them and completes its
 * construction.
 */
using System.Linq;
using President.Models.Defs;

namespace President.Models.Npc
{
    /// <summary>
    /// 建設を完了させる
    /// </summary>
    [SubClass(StrategyType.COMPLETE)]
    public class CompleteStrategy : Strategy
    {
        public override float GetWeight()
        {
            // The weight is 4, against 1 for collecting, so completion weighs more when both
            // apply.
            return GetCompletableBuildings().Any() ? 4 : 0;
        }

        public override NpcAction TakeImpl()
        {
            var target = UnityUtils.Choose(GetCompletableBuildings(), null);
            if (target != null)
            {
                return CompleteAny(target);
            }
            else
            {
                // Falls back to Nothing when Choose returns null.
                return Nothing;
            }
        }
    }
}
