/*
 * Plays visual and sound feedback on a grid building when its model reports events: coin and item
 * stars, a rescue-complete effect with a logo, random-reward stars, and a train-boost progress
 * display. OnUpdateBuilding takes each building event and branches on its type. It can call
 * ShotCoinEffect, spawn the rescue effect and logo, request reward stars, or show the boost
 * display. GetOffset turns the building's sprite rectangle into the spawn point that most of these
 * effects share. Rare item drops share one timestamp field, which spaces a burst of them out over
 * time.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	public class RewardEffectController : BuildingHandler
	{
		[System.Serializable]
		public class Params
		{
			[SerializeField]
			public GameObject rescueCompleteTextPrefab;

			[SerializeField]
			public GameObject rescueCompleteFxPrefab;
		}

		// 短時間に大量の star が大量に湧かないようにするための対策です。
		// レアエフェクトが出そうになったら、このインターバルに丸め込みます。
		const float RareEmitInterval						= 0.5f;
		/// <summary>
		/// Time slot claimed by the last scheduled rare emission. MinValue means none yet, so the
		/// first rare drop fires at once with no delay.
		/// </summary>
		System.DateTime m_rareEmitTime 						= System.DateTime.MinValue;
		
		public RewardEffectController()
		{
		}

		public override bool DispatchMultiple()
		{
			return true;
		}

		Vector3 GetOffset(bool collect)
		{
			Rect	rect	    	= building.spriteRect;
			// Centre of the sprite rectangle, raised 75 units for collect events and set to -100
			// on z. For example, a 200x100 rect gives (100, 125, -100) when collect is true and
			// (100, 50, -100) otherwise.
			Vector3 offset = new Vector3(rect.width / 2f, rect.height / 2f + (collect ? 75 : 0), -100f);

			return offset;
		}
		
		public void ShotCoinEffect(bool isCollectEvent, int numEffects, bool toHome = false)
		{
			Vector3 offset = GetOffset(isCollectEvent);
			if(toHome)
			{
				ExpStarController.I.AddCoinStar(transform, offset, numEffects);
			}
			else
			{
				ExpStarController.I.AddCoinStar(transform, offset, numEffects);
			}

			// Finds the area whose building hash matches this building. If there is none, the
			// stars are still shot, but no condition-specific effect plays.
			AreaModel area = Session.current.areas.FirstOrDefault(a => a.buildingHash != null && a.buildingHash.hash == building.buildingModel.hash);
			if (area == null)
			{
				return;
			}
			// Each of the three conditions maps to its own named effect. Any other condition plays
			// nothing extra.
			var condition = area.GetInnerAreaCondition();
			if(condition == AreaModel.InnerAreaCondition.NORMAL)
			{
				GridFacade.Instance.PlayBuildingEffect("CoinFX_Normal", building);
			}
			else if(condition == AreaModel.InnerAreaCondition.GOOD)
			{
				GridFacade.Instance.PlayBuildingEffect("CoinFX_Good", building);
			}
			else if(condition == AreaModel.InnerAreaCondition.EXCELLENT)
			{
				GridFacade.Instance.PlayBuildingEffect("CoinFX_VeryGood", building);
			}
		}
		
		public void ShotItemEffect(ItemDef item, int count, bool rare) {
			Vector3 offset = GetOffset(true);
			if(rare)
			{
				var now		 = TimeProvider.Instance.GetTime();
				var emitTime = m_rareEmitTime + System.TimeSpan.FromSeconds(RareEmitInterval);
				// The next slot is the previous slot plus 0.5 s, or now if that time has passed.
				// For example, two rare drops at the same instant t get slots t and t+0.5, and a
				// third gets t+1.0.
				m_rareEmitTime = now > emitTime ? now : emitTime;
				var sec = (float)(m_rareEmitTime - now).TotalSeconds;
				// The sound and the star wait for the gap between the claimed slot and now.
				UnityUtils.InvokeAfterSeconds(this, sec, ()=>{
					Singleton<SoundManager>.I.PlaySE("035_e_rareitem_drop", -1);
					ExpStarController.I.AddRareProduceStar(transform, offset, count, item.id);
				});
			}
			else
			{
				ExpStarController.I.AddNormalProduceStar(transform, offset, count, item.id, false, false);
			}
		}

		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			bool isCollectEvent = false;
			if (evt.type == BuildingModel.EventType.COMPLETED)
			{
				var param = evt.param as BuildingModel.RewardEventArgs;
				if (param.coin > 0)
				{
					ShotCoinEffect(isCollectEvent, 4);
				}
			}
			else if (evt.type == BuildingModel.EventType.RANKUP)
			{
				GetComponent<CompleteEffectController>().ShotComplete();
			}
			else if(evt.type == BuildingModel.EventType.HAPPENING_COMPLETE)
			{
				var happening = evt.param as HappeningModel;
				if (happening != null)
				{
					Vector3	offset	= GetOffset(isCollectEvent);
					GameObject complete = UnityUtils.Instantiate(parameters.rewardEffectController.rescueCompleteFxPrefab);
					complete.transform.parent		= transform;
					// Vector3.back puts the effect at z -100, matching GetOffset's depth. It is
					// rotated 270 degrees about x and handed to _Destroy with a 5 second delay.
					complete.transform.localPosition		= Vector3.back * 100;
					complete.transform.localRotation		= Quaternion.Euler(270f, 0f, 0f);
					StartCoroutine(_Destroy(complete, 5f));
					Singleton<SoundManager>.Instance.PlaySE("053_e_build_comp_pop", -1f);

					PlayHappeningCompleteLogo(happening.type);
				}
			}
			else if (evt.type == BuildingModel.EventType.GET_RANDOM_REWARD)
			{
				List<Reward> rewards = evt.param as List<Reward>;
				if (rewards == null) { return; }

				Vector3	offset	= GetOffset(true);
				foreach (Reward rew in rewards)
				{
					rew.RequestStar(transform, offset);
				}
			}
			else if (evt.type == BuildingModel.EventType.BOOST_FROM_TRAIN)
			{
				// The parameter is unboxed as a TimeSpan, which is the amount of time the boost
				// covers.
				TimeSpan boostTime = (TimeSpan)evt.param;

				building.animationPlayer.PlayStoreItemAnimation();

				// These defaults apply when the building neither earns coin nor produces items: a
				// 100 s cycle with 50 s elapsed, shown with the coin icon.
				double fullTime = 100;
				TimeSpan	prevBoostTime = TimeSpan.FromSeconds(50);

				SpriteRepresentation icon = SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001");
				if(building.buildingModel.GetBaseIncreaseCoin() > 0)
				{
					var time = building.buildingModel.GetIncreaseTime();
					fullTime = time.TotalSeconds;
					prevBoostTime = TimeProvider.time - building.buildingModel.collectedAt;
				}
				else if(building.buildingModel.isGenerateItem)
				{
					var item = building.buildingModel.GetGenerateItem();
					icon = item.item.icon;
					fullTime = item.time.TotalSeconds;
					prevBoostTime = building.buildingModel.timeElapsedForProduce;
				}
				// These are the progress ratios before and after subtracting the boost. For
				// example, fullTime 100, prevBoostTime 60 s and a 20 s boost give prevRate 0.6 and
				// newRate 0.4.
				double prevRate		= prevBoostTime.TotalSeconds / fullTime;
				double newRate		= (prevBoostTime - boostTime).TotalSeconds / fullTime;

				Rect	rect	    	= building.spriteRect;
				// Same centre as GetOffset but raised 40 units, and added to the world position
				// instead of being used locally.
				Vector3 offset = new Vector3(rect.width / 2f, rect.height / 2f + 40, -100f);

				CollectCoinEffect.I.ShotBoost(base.transform.position + offset, (float)newRate, (float)prevRate, boostTime, icon);
				Singleton<SoundManager>.Instance.PlaySE("260_e_train_boost", -1f);
			}
		}

		private void PlayHappeningCompleteLogo(HappeningType type)
		{
			GameObject logoFx = null;
			// Each happening type loads its own logo prefab from Resources.
			switch(type)
			{
			case HappeningType.FIRE:
				logoFx = (GameObject)Instantiate(Resources.Load("Logo/logo_firefight"));
				break;
			case HappeningType.DISEASE:
				logoFx = (GameObject)Instantiate(Resources.Load("Logo/logo_cure"));
				break;
			case HappeningType.CRIME:
				logoFx = (GameObject)Instantiate(Resources.Load("Logo/logo_crime"));
				break;
			}
			// The logo sits under the balloon root, 50 units up, with identity rotation and unit
			// scale, and is destroyed after 3 seconds.
			logoFx.transform.parent = building.balloonRoot.transform;
			logoFx.transform.localPosition = new Vector3(0, 50, 0);
			logoFx.transform.localRotation = Quaternion.identity;
			logoFx.transform.localScale = Vector3.one;
			Destroy(logoFx, 3f);
		}

		protected override void OnReleaseImpl()
		{
		}
	}
}
