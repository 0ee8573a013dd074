/*
 * NPC strategy that, when any collectable building exists, chooses one of them and collects from
 * it.
 */
using System.Linq;
using President.Models.Defs;

namespace President.Models.Npc
{
    /// <summary>
    /// 回収する
    /// </summary>
    [SubClass(StrategyType.COLLECT)]
    public class CollectStrategy : Strategy
    {
        public override float GetWeight()
        {
            // The weight is 1 when at least one building can be collected, otherwise 0.
            return GetCollectableBuildings().Any() ? 1 : 0;
        }

        public override NpcAction TakeImpl()
        {
            var target = UnityUtils.Choose(GetCollectableBuildings(), null);
            if (target != null)
            {
                return CollectAny(target);
            }
            else
            {
                // Falls back to Nothing when Choose returns null.
                return Nothing;
            }
        }
    }
}
