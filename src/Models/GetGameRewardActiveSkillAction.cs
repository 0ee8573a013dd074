/*
 * Registers the inherited choose-reward behavior under the game-reward action type; both
 * constructors only forward to the base class.
 */
using President.Models.Skills;
using President.Grid;


namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_gameGetReward)]
	[MultiPlayAction(true)]
	public class GetGameRewardActiveSkillAction : GetChooseRewardActiveSkillAction {
		public GetGameRewardActiveSkillAction()
		{
		}

		public GetGameRewardActiveSkillAction(BuildingModel building, Reward item)
			: base(building, item)
		{
		}
	}
}
