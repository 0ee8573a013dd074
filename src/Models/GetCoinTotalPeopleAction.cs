/*
 * Credits coins from a user-wide figure, by default the current population, times the skill value
 * and capped by its limit. Two virtual hooks let subclasses change the base figure and the
 * receiving users. PrepareImpl credits the fixed amount to every target user, and ExecuteImpl only
 * emits SKILL_INVOKE with a CoinReward.
 */
using System.Collections.Generic;
using President.Models.Skills;
using President.Grid;

namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_getCoinTotalPeople)]
	[MultiPlayAction(true)]
	public class GetCoinTotalPeopleAction : ActiveSkillAction {
		[SerializableField("coin")]
		protected long m_coin;

		public GetCoinTotalPeopleAction()
		{
		}

		public GetCoinTotalPeopleAction(BuildingModel building)
			: base(building)
		{
			var skill = building.activeSkill as GetCoinTotalPeopleSkill;
			double value = skill.skillParam.value;
			long gi = skill.skillParam.limit;
			// GetCollectableCoin is virtual and called from this constructor, so a subclass
			// override runs before the subclass's own constructor body.
			long coin = (long)(GetCollectableCoin(currentSession.user) * value);
			// Example: 3000 people at value 0.2 give 600, which a limit of 500 cuts to 500.
			if (gi > 0 && coin > gi) {
				coin = gi;
			}
			m_coin = coin;
		}

		public override bool PrepareImpl(UserModel user)
		{
			foreach (var u in GetTargetUsers(user)) {
				u.coin += m_coin;
			}
			return true;
		}

		protected virtual long GetCollectableCoin(UserModel user)
		{
			return user.population.currentPeople;
		}

		protected virtual IEnumerable<UserModel> GetTargetUsers(UserModel user)
		{
			yield return user;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			var cr = new CoinReward () {
				value = m_coin,
			};
			var context = new SkillInvokeContext(building, null, null, null);
			context.coinReward = cr ;
			user.Emit(UserModel.EventType.SKILL_INVOKE, context);
			return true;
		}
	}

	static class GetCoinTotalPeopleActionExtensions {
		public static GetCoinTotalPeopleAction GetCoinTotalPeople(this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(new GetCoinTotalPeopleAction(building));
		}
	}
}
