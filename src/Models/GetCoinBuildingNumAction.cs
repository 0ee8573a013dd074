/*
 * Credits coins equal to the number of the user's buildings accepted by the skill's IsMatch, times
 * the skill value. The amount is fixed in the constructor, added to user.coin in PrepareImpl, and
 * echoed as a CoinReward in the SKILL_INVOKE event from ExecuteImpl.
 */
using System;
using System.Linq;
using President.Models.Skills;
using President.Grid;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_getCoinBuildingNum)]
	[MultiPlayAction(true)]
	public class GetCoinBuildingNumAction : ActiveSkillAction
	{
		[SerializableField("coin")]
		protected int m_coin;

		public GetCoinBuildingNumAction()
		{
		}

		public GetCoinBuildingNumAction(BuildingModel building)
			: base(building)
		{
			// Matches are counted against Session.current.user at construction, not against the
			// user later passed to PrepareImpl.
			var user = Session.current.user;
			var activeSkill = building.activeSkill as GetCoinBuildingNumActiveSkill;
			var num = user.buildings.Where(x => activeSkill.skillParam.IsMatch(x, user)).Count();
			var value = activeSkill.skillParam.value;
			// Example: 7 matches at value 1.5 give 10.5, truncated to 10.
			m_coin = (int)(num * value);
		}

		public override bool PrepareImpl(UserModel user)
		{
			user.coin += m_coin;
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			var context = new SkillInvokeContext(building, null, () => {}, null);
			context.coinReward = new CoinReward() { 
				value = m_coin
			};
			user.Emit(UserModel.EventType.SKILL_INVOKE, context);
			return true;
		}
	}

	static class GetCoinBuildingNumActionExtensions
	{
		public static GetCoinBuildingNumAction GetCoinBuildingNum(this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(new GetCoinBuildingNumAction(building));
		}
	}
}
