/*
 * Runs production of a chosen item queue. On entry it creates a progress-bar holder, re-enables
 * the building's Animation paused by ChooseProducingItemState, and asks the controller to start
 * producing. Produce works on the queue head, updating the bar every second until that item
 * completes. It then shows the item balloon and waits for the head's start time to change. Collect
 * checks completion, lock and storage room before calling building.ProduceCollect. The
 * COLLECTEDITEM event plays reward effects and returns to ChooseProducingItemState once the queue
 * is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Message;
using System.Linq;

using President.Models;
using President.Models.Defs;
using President.Grid;
using President.App;

namespace President.Grid.ProduceControllerStates
{

	public class SelectiveProducer : ItemProducer
	{
		PrefabHolder<BuildingBar> m_produceBarInstance;

		public SelectiveProducer() : base(){}

		protected override void EnterImpl()
		{
			base.EnterImpl();

			m_produceBarInstance = new PrefabHolder<BuildingBar>(controller.produceBar, instance => {
				instance.Initialize(building.balloonRoot, new Vector3(0, 0, -100), BuildingBar.ProgresType.SELECTIVE_PRODUCT_ITEM, BuildingBar.CompleteType.NORMAL);
			}, null);

			Animation animation = building.GetComponentInChildren<Animation>(true);
			if(animation)
			{
				animation.enabled = true;
			}

			controller.StartProduce();
		}

		protected override void LeaveImpl()
		{
			base.LeaveImpl();
			m_produceBarInstance.SetActive(false);
		}

		public override IEnumerator Produce()
		{
			// Only the owner or a team member runs the progress loop.
			if(!buildingModel.user.IsSameUserOrTeam(facade.currentUser)) yield break;

			// Each pass handles the item at index 0. The loop ends when the product item is
			// cleared or holds no items.
			while (buildingModel.productItem != null && buildingModel.productItem.GetItemNum() > 0)
			{
				ProductItemModel productItem = buildingModel.productItem;

				m_produceBarInstance.SetActive(true);
				m_produceBarInstance.instance.SetItemSprite(productItem.GetItem(0).item.icon);

				while (!productItem.isCompletedItem(buildingModel, 0))
				{
					// Total is the head item's duration and Current the seconds since it started.
					// For example, a 300-second item started 120 seconds ago shows 120 of 300.
					m_produceBarInstance.instance.Progress.Total = productItem.GetItem(0).time.TotalSeconds;
					m_produceBarInstance.instance.Progress.Current = (TimeProvider.time - productItem.GetStartedAt(buildingModel)).TotalSeconds;
					m_produceBarInstance.instance.Progress.UpdateProgress();
					yield return new WaitForSeconds(1);
				}
				m_produceBarInstance.SetActive(false);

				if (manager.isMineOrTeams)
				{
					building.balloon.AddBalloon(itemIconInstance, 10);
				}

				Animation animation = building.GetComponentInChildren<Animation>(true);
				if(animation)
				{
					animation.enabled = false;
				}

				// The head's start time marks the current item. The loop polls every 0.1 s until
				// the product item is gone or its start time changes, and then the outer loop
				// shows the bar again.
				System.DateTime startedAt = productItem.GetStartedAt(buildingModel);
				while (buildingModel.productItem != null && buildingModel.productItem.GetStartedAt(buildingModel) == startedAt)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
		}

		protected override SpriteRepresentation GetItemIconImage()
		{
			return buildingModel.productItem.GetItem(0).item.icon;
		}

		public override void Collect()
		{
			// Requires a queued product item; the item must be complete, and the model collectable
			// and unlocked, before anything happens.
			var productItem = buildingModel.productItem;
			if (!productItem.isCompletedItem(buildingModel, 0))
			{
				return;
			}

			if (buildingModel.isCollectable == false || buildingModel.IsLocked())
			{
				return;
			}

			//---------------------------------------------------------------------------
			// ストレージに入るか調べる
			//---------------------------------------------------------------------------
			List<ItemModel> getProduct = building.buildingModel.GetCollectableProduct();
			// Collection is refused when the product would not fit the user's item storage.
			// Multiplayer sessions show a plain alert, while single sessions offer to open storage
			// expansion.
			if(facade.currentUser.items.Addable(getProduct) == false)
			{
				// マルチ時
				if( SingletonBehaviour<GridFacade>.Instance.session.isMulti )
				{
					var message = GameString.GetString(Common_msg.STORAGE_ALERT_LIMIT_ERROR);	// マルチはIAP誘導webページなし
					GameUI.Instance.ShowAlertDialog(message,
						()=>{}
					);
					return;
				}
				else
				{
					var message = GameString.GetString(Common_msg.STORAGE_ALERT_LIMIT);
					GameUI.Instance.ShowConfirmPanel(message,
						()=>{
							GameUI.Instance.ShowExpandItemStorage();
						},
						()=>{}
					);
					return;
				}
			}

			// Only the balloon is removed here; effects and any state change follow from the
			// COLLECTEDITEM event.
			building.ProduceCollect();
			building.balloon.RemoveBalloon(itemIconInstance);
		}

		public override void OnEvent(BuildingModel.Event evt)
		{
			if (evt.type == BuildingModel.EventType.COLLECTEDITEM)
			{
				List<UpgradeItemModel> list = evt.param as List<UpgradeItemModel>;
				if(list != null && list.Count > 0)
				{
					foreach (var upgradeItem in list)
					{
						// Items with rarity above 1 play the rare variant of the effect.
						ShotEffect(upgradeItem.item, upgradeItem.Count, (upgradeItem.rarity > 1));
					}
				}
				// With no product left, control goes back to choosing the next item.
				if (buildingModel.productItem == null || buildingModel.productItem.GetItemNum() == 0)
				{
					Enter<ChooseProducingItemState>();
				}
			}
		}
	}
}
