/*
 * Adds nothing of its own: it reuses BoostBuildingCompleteTimeAction and only carries its own
 * action-type attribute, so the "all buildings" variant is registered and serialized separately.
 */
using President.Models.Skills;

namespace President.Models
{
    using UnityEngine;

    using MessagePack;

    using Grid;


    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_boostAllBuildingCompleteTime)]
    public class BoostAllBuildingCompleteTimeAction : BoostBuildingCompleteTimeAction
    {
        public BoostAllBuildingCompleteTimeAction() : base()
        {
        }

        public BoostAllBuildingCompleteTimeAction(BuildingModel building, BoostBuildingCompleteTimeAction.TargetType type) : base(building, type)
        {
        }
    }
}
