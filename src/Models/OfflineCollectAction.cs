/*
 * Collects the coin a building earned while offline over a given span. The amount and the new
 * collection time are computed once, at construction, and serialized. Preparation credits the coin
 * to the user, and execution moves the building's collection state forward when the user is
 * manageable.
 */
using System;

namespace President.Models
{
	/// <summary>
	/// オフライン時の収益回収
	/// </summary>
	[PresidentActionAttribute(ActionType.Building_collectOffline, "オフライン中のコインをまとめて回収")]
	[MultiPlayActionAttribute(false)]
	public class OfflineCollectAction : BuildingAction
	{
		[SerializableField("collectedCoin")]
		protected int m_collectedCoin;

		[SerializableField("collectedAt")]
		protected DateTime m_collectedAt;

		public OfflineCollectAction()
		{
		}

		public OfflineCollectAction(BuildingModel building, TimeSpan time)
			: base(building)
		{
			m_collectedCoin = building.GetOfflineCollectableCoin(time);
			// The new time is the old one plus the span: collected at 10:00 with a 2-hour span
			// gives 12:00.
			m_collectedAt = building.collectedAt.Add(time);
		}

		protected override bool DontManipulateVersionInTeam()
		{
			return true;
		}

		public override bool IsCollectingAction()
		{
			return true;
		}

		public override bool PrepareImpl(UserModel user)
		{
			var building = GetValue(user.buildings);
			// Coin is added only if the referenced building still resolves.
			if (building != null) user.coin += m_collectedCoin;
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			if (IsManageable(user))
			{
				building.OfflineCollect(m_collectedCoin, m_collectedAt);
			}

			this.self.SetDirty(false, false);

			return true;
		}
	}

	static class OfflineCollectActionExtensions
	{
		public static OfflineCollectAction CollectOffline(this IHasUserExecutor user, BuildingModel model, TimeSpan time)
		{
			OfflineCollectAction action = new OfflineCollectAction(model, time);
			return UserActionExecutions.Execute(user, action);
		}
	}
}
