/*
 * Credits coins for each building with the skill's buildingId whose area overlaps this building's
 * effect area, capped by the skill limit. The constructor fixes the amount and PrepareImpl adds it
 * to user.coin. ExecuteImpl emits SKILL_INVOKE listing the matched buildings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Skills;
using President.Grid;


namespace President.Models {
	[PresidentAction(ActionType.BuildingSkill_getCoinNumberOfCommercial)]
	[MultiPlayAction(true)]
	public class GetCoinNumberOfCommercialAction : ActiveSkillAction {
		[SerializableField("coin")]
		protected int m_coin;
		
		/// <summary>
		/// Holds a deferred LINQ query rather than a snapshot, so ToList in ExecuteImpl re-runs it
		/// against the state at execution; it is not serialized.
		/// </summary>
		IEnumerable<BuildingModel> buildings;

		public GetCoinNumberOfCommercialAction()
		{
		}

		public GetCoinNumberOfCommercialAction(BuildingModel building)
			: base(building) 
		{
			var area = building.GetEffectArea();
			var skill = building.activeSkill as GetCoinNumberOfCommercialSkill;
			var buildingId = skill.skillParam.buildingId;
			this.buildings = Session.current.buildings.userBuildings[currentSession.user].Where(x => x.GetArea().IsCollided(area)).
				Where (x => x.buildingId == buildingId);
			float value = skill.skillParam.value;
			int gi = skill.skillParam.limit;
			int coin = (int)(buildings.Count () * value);
			// A limit of zero or less means no cap. Example: 4 buildings at value 250 give 1000,
			// which a limit of 800 cuts to 800.
			if (gi > 0 && coin > gi) {
				coin = gi;
			}
			m_coin = coin;
		}

		public override bool PrepareImpl (UserModel user)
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

	static class GetCoinNumberOfCommercialActionExtensions {
		public static GetCoinNumberOfCommercialAction GetCoinNumberOfCommercial(this IHasUserExecutor user, BuildingModel building)
		{
			return user.Execute(new GetCoinNumberOfCommercialAction(building));
		}
	}
}
