/*
 * A shortcut that builds a GetGameRewardActiveSkillAction for a building and a reward and runs it
 * through the user's executor.
 */
namespace President.Models
{
	static class GetGameRewardActiveSkillActionExtensions
	{
		public static GetGameRewardActiveSkillAction GetGameRewardSkill(this IHasUserExecutor user, BuildingModel building, Reward reward)
		{
			return user.Execute<GetGameRewardActiveSkillAction>(new GetGameRewardActiveSkillAction(building, reward));
		}
	}
}
