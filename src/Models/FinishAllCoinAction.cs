/*
 * Finishes coin production on a chosen set of buildings as a skill effect. The constructor stores
 * the targets by hash. ExecuteImpl matches those hashes against the user's coin buildings and
 * forces a save. It then emits a skill-invoke context whose callback calls FasterCoin with
 * DateTime.MinValue on each target still able to produce coin, then marks the session dirty. The
 * extensions class also starts a separate product-generating action.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using President;
using President.Grid;
using President.Models;
using President.Models.Skills;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_finishAllCoin)]
	[MultiPlayAction(true)]
	public class FinishAllCoinAction : ActiveSkillAction
	{
		[SerializableField("boostBuildings")]
		protected List<string> m_boostBuildings;

		public FinishAllCoinAction() { }

		public FinishAllCoinAction(BuildingModel building, IEnumerable<BuildingModel> boostBuildings) 
			: base(building)
		{
			// Hashes are stored so the list can be serialized and matched again against the user's
			// buildings.
			m_boostBuildings = boostBuildings.Select(b => b.hash).ToList();
		}

		public override bool PrepareImpl(UserModel context)
		{
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			// Hashes with no current coin building are dropped; each Contains scans the whole hash
			// list.
			var boostBuildings = user.buildings.coinBuildings.GetAll().Where(b => m_boostBuildings.Contains(b.hash)).ToList();

            var item = new SkillInvokeContext(building, boostBuildings.ToList(), delegate ()
            {
                // CanProduceCoin is checked when the callback runs, not when the action executes.
                foreach (var generatingBuilding in boostBuildings.Where(b => b.CanProduceCoin()))
                {
                    generatingBuilding.FasterCoin(DateTime.MinValue);
                }
                currentSession.SetDirty();
            }, null);

            // This save precedes the emit, so it cannot include the boost; the callback marks the
            // session dirty again afterward.
            self.SetDirty(false, false); //　1フレーム待たず強制保存してしまう。
			user.Emit(UserModel.EventType.SKILL_INVOKE, item);
			return true;
		}
	}

	static class FinishAllProductGenerateItemActionExtensions
	{
		/// <summary>
		/// Passes the three building lists unchanged to FinishAllProductGenerateItemAction and
		/// executes it.
		/// </summary>
		public static FinishAllProductGenerateItemAction GetFinishAllProductGenerateItemSkill(this IHasUserExecutor user, BuildingModel building,
			IEnumerable<BuildingModel> generatingBuildingList,
			IEnumerable<BuildingModel> producingBuildingList,
			IEnumerable<BuildingModel> fishingBuildingList)
		{
			return UserActionExecutions.Execute(user, new FinishAllProductGenerateItemAction(building, generatingBuildingList, producingBuildingList, fishingBuildingList));
		}

		public static FinishAllCoinAction GetFinishAllCoinSkill(this IHasUserExecutor user, BuildingModel building, IEnumerable<BuildingModel> boostBuildings)
		{
			return UserActionExecutions.Execute(user, new FinishAllCoinAction(building, boostBuildings));
		}
	}
}
