/*
 * Replaces the train on a building's station. For a manageable user, choosing a non-default train
 * costs one of its items, and a non-default old train is given back as one item. The station is
 * then rebuilt with the new train and TRAIN_CHANGE is emitted.
 */
using System.Linq.Expressions;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Building_setTrain)]
	public class SetTrainAction : BuildingAction
	{
		[SerializableField("train")]
		protected Def<TrainDef>.Ref m_train;

		public SetTrainAction() { }
		public SetTrainAction(BuildingModel building, TrainDef train) : base(building)
		{
			m_train = train.Reference;
		}

		/// <summary>
		/// Accepts every request; the item payment happens in ExecuteImpl.
		/// </summary>
		public override bool PrepareImpl(UserModel context)
		{
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var train = m_train.Value;
			var building = GetValue(user.buildings);


			if (IsManageable(user))
			{
				// Example: swapping a non-default train A for the default train pays nothing and
				// gives back one A item.
				if (train.id != building.GetDefaultTrain().id)
				{
					user.Pay(new PriceModel(0, 0, 0, new List<ItemModel>() { new ItemModel(train.item, 1) }));
				}
				if (building.station.train.id != building.GetDefaultTrain().id)
				{
					user.items.Add(building.station.train.item, 1);
				}
			}
			building.station = new StationModel(building, train);
			building.Emit(BuildingModel.EventType.TRAIN_CHANGE);

			return true;
		}
	}

	public static class SetTrainActionExtension
	{
		public static SetTrainAction SetTrain(this IHasUserExecutor user, BuildingModel model, TrainDef train)
		{
			var action = new SetTrainAction(model, train);

			return user.Execute(action);
		}
	}
}
