/*
 * Drives a coin-producing building. On entry it prepares a coin balloon whose button sends
 * "__Collect" to the building, and it calls controller.StartProduce once the model is completed.
 * The Produce coroutine polls the collect status every second. It adds the balloon once coins
 * exist and the facade is in normal mode, then updates the icon until the status reaches COMPLETE.
 * Collecting wraps StopProduce and StartProduce around the effects, balloon removal and
 * building.Collect, so each cycle begins afresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Message;

using President.Models;
using President.Models.Defs;
using President.Grid;
using President.App;

namespace President.Grid.ProduceControllerStates
{
	/// <summary >
	/// Generate coin.
	/// </summary>
	public class CoinProducer : Base
	{
		private PrefabHolder<GameObject> m_coinIconInstance;
		/// <summary>
		/// Set only inside the holder's setup callback, so it is null until the icon is first
		/// created; Produce checks for that.
		/// </summary>
		private CoinIconController m_coinIconController;

		public CoinProducer() : base()
		{
		}

		protected override void EnterImpl()
		{
			m_coinIconInstance = new PrefabHolder<GameObject>(controller.coinIcon, instance => {
				instance.transform.Setup(building.balloonRoot, new Vector3(0, -40, -100));
				instance.GetComponentInChildren<Button>(true).InjectHandler(building.gameObject, "__Collect");
				instance.name = "CoinIcon";
				m_coinIconController = instance.GetComponent<CoinIconController>();
				Animator anim = m_coinIconController.anim;
				anim.SetBool("Collectable", true);
				anim.SetBool("EnableIcon", true);

				BuildingModel.CollectStatus status = building.buildingModel.GetCollectStatus();
				m_coinIconController.SetCoinIcon(status, true);
			}, null);

			// An incomplete building does not start here; a later COMPLETED event restarts
			// production through OnEvent.
			if (buildingModel.completed)
			{
				controller.StartProduce();
			}
		}

		protected override void LeaveImpl()
		{
			building.balloon.RemoveBalloon(m_coinIconInstance);
		}

		public override void OnEvent(BuildingModel.Event evt)
		{
			if(
				evt.type == BuildingModel.EventType.COLLECTED ||
				evt.type == BuildingModel.EventType.COMPLETED ||
			    evt.type == BuildingModel.EventType.RESET_COLLECT_COIN ||
			    evt.type == BuildingModel.EventType.PROMOTION_START ||
			    evt.type == BuildingModel.EventType.PROMOTION_COMPLETE)
			{
				// For these events production is restarted from scratch, with the balloon removed,
				// but only on a coin reset or when the model is completed.
				if(evt.type == BuildingModel.EventType.RESET_COLLECT_COIN || buildingModel.completed)
				{
					controller.StopProduce();
					building.balloon.RemoveBalloon(m_coinIconInstance);
					controller.StartProduce();
				}
			}
			// SHOT_COLLECT forces a collect even when the model is locked, and then unlocks it.
			if(evt.type == BuildingModel.EventType.SHOT_COLLECT)
			{
				DoCollect(true);
				buildingModel.Unlock();
			}
		}

		public override IEnumerator Produce()
		{
			// Other players' buildings never show the coin balloon, and the coroutine ends at
			// once.
			if(!manager.isMineOrTeams) yield break;
			// Waits in one-second steps while no coins are collectable.
			while (building.buildingModel.GetCollectStatus() == BuildingModel.CollectStatus.NONE)
			{
				yield return new WaitForSeconds(1);
			}

			// IsNormalModeの場合のみ生産を開始する
			while (!facade.IsNormalMode())
			{
				yield return null;
			}

			if (manager.isMineOrTeams)
			{
				building.balloon.AddBalloon(m_coinIconInstance, 10);
			}

			// The icon is refreshed only when the status differs from the previous one-second
			// sample, starting from NONE.
			BuildingModel.CollectStatus lastStatus = BuildingModel.CollectStatus.NONE;
			while (building.buildingModel.GetCollectStatus() != BuildingModel.CollectStatus.COMPLETE)
			{
				BuildingModel.CollectStatus stat = building.buildingModel.GetCollectStatus();
				if(stat != lastStatus && m_coinIconController != null)
				{
					m_coinIconController.SetCoinIcon(stat, true);
				}
				lastStatus = stat;
				yield return new WaitForSeconds(1);
			}

			// Once the status reaches COMPLETE the loop exits, the final icon is shown and the
			// coroutine ends.
			if(m_coinIconController != null)
				m_coinIconController.SetCoinIcon(BuildingModel.CollectStatus.COMPLETE, true);
		}

		public override void Collect()
		{
			DoCollect(false);
		}

		/// <summary>
		/// force lets SHOT_COLLECT bypass the lock; otherwise a locked model ignores the tap.
		/// Nothing happens unless the model reports isCollectable.
		/// </summary>
		private void DoCollect(bool force)
		{
			if(buildingModel.IsLocked() && !force)
			{
				return;
			}

			if(buildingModel.isCollectable)
			{
				controller.StopProduce();

				// ShotEffect reads GetCollectableCoins before building.Collect is called.
				ShotEffect();
				building.balloon.RemoveBalloon(m_coinIconInstance);
				building.Collect();
				controller.StartProduce();
			}
		}

		private void ShotEffect()
		{
			int coins = buildingModel.GetCollectableCoins(facade.currentUser);
			CoinEffectController coinEffect = building.GetComponent<CoinEffectController>();
			RewardEffectController rewardEffect = building.GetComponent<RewardEffectController>();
			// Both effect components must be present; if either is missing, no effect plays.
			if(coinEffect && rewardEffect)
			{
				rewardEffect.ShotCoinEffect(true, 6);
				coinEffect.RequestEffect(coins);
			}
		}
	}
}
