/*
 * Wraps ReduceHappeningHPAction for a building and executes it, returning it typed.
 */
namespace President.Models
{
	static class ReduceHappeningHPActionExtensions
	{
		public static ReduceHappeningHPAction ReduceHappeningHPSkill(this UserModel user, BuildingModel building)
		{
			var action = new ReduceHappeningHPAction(building);
			return user.Execute<ReduceHappeningHPAction>(action);
		}
	}
}
