
/*
 * Rate-based "all buildings" variant of BoostBuildingCompleteTimePercentAction. It carries its own
 * action type and reuses all of the parent's target and time calculation.
 */
namespace President.Models
{
    using MessagePack;

    using President.Models.Skills;
    using Grid;


    [PresidentAction(ActionType.BuildingSkill_boostAllBuildingCompleteTimeByRate)]
    [MultiPlayAction(true)]
    public class BoostAllBuildingCompleteTimePercentAction : BoostBuildingCompleteTimePercentAction
        {
        public BoostAllBuildingCompleteTimePercentAction() : base()
        {
        }

        public BoostAllBuildingCompleteTimePercentAction(BuildingModel building, BoostBuildingCompleteTimeAction.TargetType type) : base(building, type)
        {
        }
    }
}
