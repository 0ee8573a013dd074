using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Message;

using President.Models;
using President.Models.Defs;

namespace President.Grid.ProduceControllerStates
{
	/// <summary>
	/// Generates items by itself over time. Once one item is ready the collect icon shows; a
	/// collect takes every ready item and keeps the time spent on the next one.
	/// </summary>
	public class AutomaticProducer : ItemProducer
	{
		public AutomaticProducer() : base()
		{
		}

		protected override void EnterImpl()
		{
			base.EnterImpl();

			if (buildingModel.completed)
			{
				controller.StartProduce();
			}
		}

		protected override SpriteRepresentation GetItemIconImage()
		{
			return buildingModel.GetGenerateItem().item.icon;
		}

		/// <summary>
		/// Polls once a second until an item is ready, waits for normal mode, then shows the icon
		/// and redraws its base whenever the generation rate passes a step, until all items are
		/// ready.
		/// </summary>
		public override IEnumerator Produce()
		{
			if (!manager.isMineOrTeams) yield break;
			while (buildingModel.GetNumOfCollectableGenerateItem() <= 0)
			{
				yield return new WaitForSeconds(1);
			}

			while (!facade.IsNormalMode())
			{
				yield return null;
			}

			building.balloon.AddBalloon(itemIconInstance, 10);

			BuildingModel.CollectStatus lastStatus = BuildingModel.CollectStatus.NONE;
			BuildingModel.CollectStatus stat;
			do
			{
				stat = GetStatus();
				if (stat != lastStatus)
				{
					SetItemIconBase(stat);
				}
				lastStatus = stat;
				yield return new WaitForSeconds(1);
			}
			while (stat != BuildingModel.CollectStatus.COMPLETE);
		}

		/// <summary>
		/// The share of the generation time that has passed, in the steps of a coin building.
		/// </summary>
		private BuildingModel.CollectStatus GetStatus()
		{
			float rate = buildingModel.GetRateOfGenerateItem();
			if (rate >= 1.0f) return BuildingModel.CollectStatus.COMPLETE;
			if (rate >= 0.75f) return BuildingModel.CollectStatus.OVER_75;
			if (rate >= 0.5f) return BuildingModel.CollectStatus.OVER_50;
			return BuildingModel.CollectStatus.NONE;
		}

		public override void Collect()
		{
			if (buildingModel.IsLocked())
			{
				return;
			}

			BuildingGenerateItemDef generateItem = buildingModel.GetGenerateItem();
			CTuple<System.TimeSpan, int> conclusive = buildingModel.GetConclusiveItemCount();
			if (generateItem == null || conclusive.second <= 0)
			{
				return;
			}

			// Items that would not fit the storage are not collected; single play offers to
			// expand the storage.
			var items = new List<ItemModel> { new ItemModel(generateItem.item, conclusive.second) };
			if (facade.currentUser.items.Addable(items) == false)
			{
				if (facade.session.isMulti)
				{
					GameUI.Instance.ShowAlertDialog(GameString.GetString(Common_msg.STORAGE_ALERT_LIMIT_ERROR), () => {});
				}
				else
				{
					GameUI.Instance.ShowConfirmPanel(GameString.GetString(Common_msg.STORAGE_ALERT_LIMIT),
						() => { GameUI.Instance.ShowExpandItemStorage(); },
						() => {});
				}
				return;
			}

			controller.StopProduce();
			building.balloon.RemoveBalloon(itemIconInstance);
			ShotEffect(generateItem.item, conclusive.second);
			facade.currentUser.CollectItem(buildingModel, generateItem.item.Reference, conclusive.second, TimeProvider.time - conclusive.first);
			controller.StartProduce();
		}
	}
}
