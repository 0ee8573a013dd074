/*
 * Grants coins based on the grid cells occupied by people-supplying buildings in this building's
 * effect area. The constructor collects those buildings and fixes the amount. There is no
 * PrepareImpl override, so the coin moves only through the SKILL_INVOKE callback, which passes it
 * to user.GetFee. The CoinReward carries the same value.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Skills;
using President.Grid;


namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_getCoinRangeHouseSquares)]
	[MultiPlayAction(true)]
	public class GetCoinRangeSquareAction : ActiveSkillAction {
		[SerializableField("coin")]
		protected int m_coin;

		List<BuildingModel> m_buildings = new List<BuildingModel>();
		
		public GetCoinRangeSquareAction()
		{
		}

		public GetCoinRangeSquareAction(BuildingModel building)
			: base(building)
		{
			m_buildings = new List<BuildingModel>();
			var area = building.GetEffectArea();
			UserModel user = Session.current.user;
			// Without version 101 compatibility, only the session user's own entry in
			// userBuildings is scanned.
			List<BuildingModel> buildings = (!VersionContext.IsCompatibleWith (101)) ? user.buildings.userBuildings [user].ToList () : user.buildings.ToList();

			m_buildings = buildings.Available()
				.Where(x => x.IsPeopleSupplier())
				.Where(x => x.GetArea().IsCollided(area)).ToList();
			var activeSkill = building.activeSkill as GetCoinRangeBuildingSquaresSkill;
			var totalBuildingCount = 0;
			foreach (var x in m_buildings) {
				totalBuildingCount += x.GetArea ().Count;
			}
			var value = activeSkill.skillParam.value;
			// Example: three buildings of 4 cells each total 12 cells, which at value 10 give 120
			// coins.
			m_coin = (int)(totalBuildingCount * value);
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			var skill = building.activeSkill as GetCoinRangeBuildingSquaresSkill;
			var context = new SkillInvokeContext(building, m_buildings, () => { user.GetFee(new PriceModel(m_coin, 0, 0), 1);
			}, null);
			context.coinReward = new CoinReward() {
				value = m_coin
			};
			user.Emit(UserModel.EventType.SKILL_INVOKE, context);
			return true;
		}
	}

	static class GetCoinRangeSquareActionExtensions {
		public static GetCoinRangeSquareAction GetCoinRangeSquare(this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(new GetCoinRangeSquareAction(building));
		}
	}
}
