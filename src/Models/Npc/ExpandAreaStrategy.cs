/*
 * Lets an NPC extend its area by one step, in a direction picked at random among those that can be
 * extended, and pays in coins. The weight is 1 only when some direction is extendable and the
 * scaled price is affordable; otherwise it is 0.
 */
using UnityEngine;

using System.Linq;

namespace President.Models.Npc
{
    [SubClass(StrategyType.EXPAND_AREA)]
    public class ExpandAreaStrategy : Strategy
    {
        [SerializableField("priceMultiplier")]
        protected XorInt m_areaPriceMultiplier = 10;

        public int areaPriceMultiplier {
            get { return m_areaPriceMultiplier; }
        }

        public override float GetWeight()
        {
            var dirs = new[] { Direction.BL, Direction.BR, Direction.UL, Direction.UR };
            
            // The multiplier keeps a reserve. With the default of 10, the user must be able to pay
            // ten times the expansion price, but ExtendByCoin later charges only the unscaled
            // price.
            if (dirs.Any(x => IsPossibleToExtend(x)) && user.IsPayable(GetPriceToExpandArea().Mul(areaPriceMultiplier))) return 1;
            return 0;
        }

        public override Strategy.NpcAction TakeImpl()
        {
            var dirs = new[] { Direction.BL, Direction.BR, Direction.UL, Direction.UR }.Where(x => IsPossibleToExtend(x));
            
            if (dirs.Any()) {
                Direction dir = UnityUtils.Choose<Direction>(dirs);
                return new Strategy.NpcAction("expandArea", () => 
                    user.ExtendByCoin(GetInvolableArea(), GetInvolableArea().GetExpandedArea(dir, 1), GetPriceToExpandArea()),
                    1f);
            }

            return Strategy.Nothing;
        }
    }
}
