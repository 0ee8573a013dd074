/*
 * Credits coins in proportion to the current population of the user's buildings that overlap this
 * building's effect area, capped by the skill limit. The amount is fixed in the constructor and
 * added to user.coin in PrepareImpl. ExecuteImpl emits SKILL_INVOKE listing the overlapping
 * buildings.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Skills;
using President.Grid;


namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_getCoinRangePeople)]
	[MultiPlayAction(true)]
	public class GetCoinRangePeopleAction : ActiveSkillAction {
		[SerializableField("coin")]
		protected int m_coin;

		/// <summary>
		/// Holds a deferred query that is evaluated again by the loop below and by ToList in
		/// ExecuteImpl; it is not serialized.
		/// </summary>
		IEnumerable<BuildingModel> buildings;

		public GetCoinRangePeopleAction()
		{
		}

		public GetCoinRangePeopleAction(BuildingModel building) 
			: base(building)
		{
			var area = building.GetEffectArea();
			this.buildings =  Session.current.buildings.userBuildings[currentSession.user].Where(x => x.GetArea().IsCollided(area));
			var activeSkill = building.activeSkill as GetCoinRangePeopleSkill;
			long num = 0;
			foreach (var x in buildings) {
				num += x.GetCurrentPeople ();
			}
			float value = activeSkill.skillParam.value;
			int gi = activeSkill.skillParam.limit;
			// Example: 120 people at value 0.5 give 60, a limit of 50 makes it 50, and a limit of
			// zero or less leaves it uncapped.
			int coin = (int)(num * value);
			if (gi > 0 && coin > gi) {
				coin = gi;
			}
			m_coin = coin;
		}

		public override bool PrepareImpl(UserModel user)
		{
			user.coin += m_coin;
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(building, buildings.ToList(), null, null));
			return true;
		}
	}

	static class GetCoinRangePeopleActionExtensions {
		public static GetCoinRangePeopleAction GetCoinRangePeople(this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(new GetCoinRangePeopleAction(building));
		}
	}
}
