/*
 * Level-up form of the waiting-for-start state: it stays while the building is available and
 * level-up balloons are on, and it falls back to the resource state when the next level's price is
 * unaffordable.
 */
using President.Models;
using President.Models.Defs;
using President.App;

namespace President.Grid.PromotionControllerStates
{
	public class WaitingForStartLevelupState : WaitingForStartState
	{
		protected override bool IsWaiting()
		{
			return model.available && Main.Instance.playerPrefsModel.viewLevelUpBalloon;
		}

		protected override bool CheckResource()
		{
			var nextParam = model.buildingParam.GetNext();

			return nextParam != null && m_user.IsPayable(nextParam.levelUpPrice);
		}

		protected override void Backward()
		{
			Enter<WaitingForLevelupResourceState>();
		}
	}
}
