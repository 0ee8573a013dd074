
/*
 * Adds no behaviour to the item-cost completion skill. It exists so the same logic is recorded and
 * dispatched under its own action type.
 */
namespace President.Models
{
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.BuildingSkill_completeBuildingRandomWithItemWithGold)]
    public class CompleteBuildingRandomWithItemWithGoldAction : CompleteBuildingRandomWithItemAction
    {
        public CompleteBuildingRandomWithItemWithGoldAction()
        {
        }

        public CompleteBuildingRandomWithItemWithGoldAction(BuildingModel building, BuildingModel targetModel, PriceModel price)
          : base(building, targetModel, price)
        {
        }
    }
}
