/*
 * Idle state of the promotion controller that chooses the next state on each building event. It
 * enters promotion if promotion can start; otherwise it waits for promotion resources; otherwise
 * it waits for level-up resources when a next level exists and balloons are enabled.
 */
using President.Models;
using President.Models.Defs;
using President.App;

namespace President.Grid.PromotionControllerStates
{
    public class WaitingState : Base
    {
        public override void Dispatch(BuildingModel.EventType type)
        {
            // In a pseudo session this state never changes to another.
            if (Session.current.isPseudo)
            {
                return;
            }

            if(TryEnterPromoting())
            {
                return;
            }

            // When both hold, the promotion resource state takes precedence over the level-up
            // resource state.
            if (model.promotionContext != null)
            {
                Enter<WaitingForPromotionResourceState>();
                return;
            }

            if (model.available && model.buildingParam.GetNext() != null && Main.Instance.playerPrefsModel.viewLevelUpBalloon)
            {
                Enter<WaitingForLevelupResourceState>();
            }
        }
    }
}
