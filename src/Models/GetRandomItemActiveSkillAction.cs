/*
 * Defines two active-skill actions for creating random items; the coin variant records the
 * required coin from a price at construction and charges it during preparation.
 */
using President.Models.Skills;
using President.Grid;


namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_createRandomItems)]
	[MultiPlayAction(true)]
	public class GetRandomItemActiveSkillAction : ActiveSkillAction {
		
		public GetRandomItemActiveSkillAction()
		{
		}

		public GetRandomItemActiveSkillAction(BuildingModel building)
			: base(building)
		{
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			
			return true;
		}
	}

	[PresidentAction(ActionType.BuildingSkill_createRandomItemsWithCoin)]
	[MultiPlayAction(true)]
	public class GetRandomItemUseCoinActiveSkillAction : ActiveSkillAction {

		[SerializableField("needCoin", "必要なコイン")]
		protected long m_needCoin;

		public GetRandomItemUseCoinActiveSkillAction()
		{
		}
		
		public GetRandomItemUseCoinActiveSkillAction(BuildingModel building, PriceModel price)
			: base(building)
		{
			// Only the coin part of the price is kept, and PrepareImpl rebuilds a coin-only
			// PriceModel from it.
			m_needCoin = (long)price.coin;
		}

		public override bool PrepareImpl(UserModel context)
		{
			// Payment happens only when IsManageable holds; otherwise nothing is charged, and in
			// both cases the result comes from the base PrepareImpl.
			if (IsManageable(context))
			{
				var price = new PriceModel (m_needCoin, 0, 0);
				context.Pay(price);
			}
			
			return base.PrepareImpl(context);
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			return true;
		}
	}
}
