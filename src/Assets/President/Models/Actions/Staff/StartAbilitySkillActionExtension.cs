/*
 * Extension methods on IHasUserExecutor, each of which builds one staff skill action for the given
 * building and passes it to Execute straight away. Every helper discards what Execute returns, so
 * a caller that needs the executed action must construct and execute it itself.
 */
using President.Models;

namespace Assets.President.Models.Actions.Staff
{
	/// <summary>
	/// スタッフのアクションを発行するためのヘルパーをまとめたutil。
	/// </summary>
	public static class StartAbilitySkillActionExtension
	{
		/// <summary>
		/// No argument checks happen here; the building goes unchanged to the action's constructor,
		/// so any validation is left to the action and to Execute.
		/// </summary>
		public static void BoostGenerateProductSkillAction(this IHasUserExecutor user, BuildingModel building)
		
		{
			user.Execute (new BoostGenerateProductSkillAction (building));
		}

		public static void BoostProductSkillAction(this IHasUserExecutor user, BuildingModel building)
		{
			user.Execute (new BoostProductSkillAction(building));
		}
		

		public static void BoostCoinSkillAction (this IHasUserExecutor user, BuildingModel building)
		{
			user.Execute (new BoostCoinSkillAction (building));
		}

		public static void AutoCollectOtherSkill(this IHasUserExecutor user, BuildingModel building)
		{
			user.Execute(new AutoCollectOtherSkillAction(building));
		}

		public static void CreateSmogSkillAction(this IHasUserExecutor user, BuildingModel building)
		{
			user.Execute (new CreateSmogAction (building));
		}

		public static void CreateDefenseSkillAction(this IHasUserExecutor user, BuildingModel building)
		{
			user.Execute (new DefenseAreaSkillAction (building));
		}

		public static void TakeSilenceSkillAction(this IHasUserExecutor user, BuildingModel building)
		{
			user.Execute (new TakeSilenceSkillAction (building));
		}
	}
}
