/*
 * Credits a fixed coin amount from a building skill. The constructor reads the amount from the
 * building's GetCoinActiveSkill parameter and PrepareImpl adds it to user.coin. ExecuteImpl only
 * emits SKILL_INVOKE with an empty callback and a CoinReward describing the same amount.
 */
using President.Models.Skills;
using President.Grid;


namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_getCoinBaseBuildingRank)]
	[MultiPlayAction(true)]
	public class GetCoinActiveSkillAction : ActiveSkillAction {
		[SerializableField("coin")]
		protected XorLong m_coin;
		
		public GetCoinActiveSkillAction()
		{
		}

		public GetCoinActiveSkillAction(BuildingModel building)
			: base(building)
		{
			// The building's active skill must be a GetCoinActiveSkill; any other type leaves
			// skill null and the next line throws.
			var skill = building.activeSkill as GetCoinActiveSkill;
			m_coin = (XorLong)(long)skill.skillParam.value;
		}

		public override bool PrepareImpl(UserModel user)
		{
			user.coin += (long)m_coin;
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

	static class GetCoinActiveSkillActionExtensions {
		public static GetCoinActiveSkillAction GetCoinActiveSkill(this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(new GetCoinActiveSkillAction(building));
		}
	}
}
