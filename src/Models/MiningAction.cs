/*
 * Publishes a mining reward response on the owner's building. The action keeps the response and a
 * reference to the building. When it runs for the session's own user, it raises that user's notice
 * count and emits MINING_PUBLISH with the response on the building.
 */
using System;

namespace President.Models
{
	/// <summary>
	/// マイニング
	/// </summary>
	[FriendSocialActionAttibute(false)]
	[PresidentActionAttribute(ActionType.Mining_ownerReward)]
	public class MiningAction : PresidentAction
	{
		[SerializableField("response")]
		protected MiningResponseModel m_model;

		[SerializableField("building")]
		protected CollectionManager<BuildingModel>.Ref m_building;

		public MiningAction()
		{
		}

		public MiningAction(MiningResponseModel response, BuildingModel model)
		{
			m_model = response;
			m_building = new CollectionManager<BuildingModel>.Ref(model);
		}

		public override bool ExecuteImpl(UserModel user)
		{
			UserModel self = currentSession.self;
			// The notice and the event happen only for the session's own user, but the dirty mark
			// is set in every case.
			if (this.self.Equals(self))
			{
				self.notice++;
				BuildingModel building = m_building.GetValue(this.self.buildings);
				building.Emit(BuildingModel.EventType.MINING_PUBLISH, m_model);
			}
			this.self.SetDirty(false, false);
			return true;
		}
	}

	static class MiningActionExtensions
	{
		public static MiningAction MiningRewardPublish(this IHasUserExecutor user, MiningResponseModel response, BuildingModel model)
		{
			MiningAction action = new MiningAction(response, model);
			return UserActionExecutions.Execute(user, action);
		}
	}
}
