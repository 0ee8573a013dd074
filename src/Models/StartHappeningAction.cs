/*
 * Turns a reserved happening into a running happening on a chosen building. Preparation fails if
 * no reservation has the id, and otherwise locks both the reservation and the target building.
 * Execution builds the building's happening from the reservation, counts a mission condition and
 * removes the reservation.
 */
using System;
using System.Linq;

namespace President.Models
{
	/// <summary>
	/// ハプニング発生
	/// </summary>
	[PresidentActionAttribute(ActionType.Happening_create)]
	[FriendSocialActionAttibute(false)]
	[MultiPlayActionAttribute(false)]
	public class StartHappeningAction : BuildingAction
	{
		[SerializableField("userHappeningId")]
		private int m_happening;
		[SerializableField("attackValue")]
		protected int m_attackValue;

		public StartHappeningAction()
		{
		}

		public StartHappeningAction(BuildingModel building, HappeningReservedModel happening)
			: base(building)
		{
			m_happening = happening.userHappeningId;
		}

		public override bool PrepareImpl(UserModel user)
		{
			var reserve = currentSession.reservedHappenings.Where(x => x.userHappeningId == m_happening).FirstOrDefault();
			if (reserve != null)
			{
				Lock(reserve);
				var targetBuilding = GetValue(user.buildings);
				Lock(targetBuilding);
				return true;
			}
			return false;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var targetBuilding = GetValue(user.buildings);
			var reserve = currentSession.reservedHappenings.FirstOrDefault(x => x.userHappeningId == m_happening);
			if (reserve != null)
			{
				// The new happening starts at the current time and takes the stored attack value,
				// the reservation's rewards and its friend reward.
				using (user.buildings.Modify(targetBuilding, true, BuildingModel.EventType.HAPPENING_START))
				{
					targetBuilding.StartHappening(new BuildingHappeningModel(
						reserve.happening, TimeProvider.time, reserve.userHappeningId, targetBuilding.hash,
						m_attackValue, reserve.rewards, friendReward: reserve.friendReward
					));
				}
				//mission
				if (user.missions != null)
				{
					// Adds one created happening of this happening type to the missions.
					user.missions.CheckCondition<CreateHappeningCondition>(reserve.happening.happeningDef.type, 1);
				}
				currentSession.reservedHappenings.Remove(reserve);
			}

			// These steps run even when the reservation is missing, so the area's happened time
			// and TROUBLE_START are updated in every case.
			user.area.happenedAt = TimeProvider.time;
			user.Emit(UserModel.EventType.TROUBLE_START, targetBuilding);
			currentSession.SetDirty();
			return true;
		}
	}

	static class StartHappeningActionExtensions
	{
		public static StartHappeningAction StartTrouble(this IHasUserExecutor user, BuildingModel model, HappeningReservedModel reserve)
		{
			StartHappeningAction action = new StartHappeningAction(model, reserve);
			return UserActionExecutions.Execute(user, action);
		}
	}
}
