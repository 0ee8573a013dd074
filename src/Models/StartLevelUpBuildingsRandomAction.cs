/*
 * Carries out a building skill that starts level-ups on a list of target buildings. At
 * construction, it records the coin cost and references to the targets, and it sums what each
 * target could collect at that point. PrepareImpl charges the cost only if IsManageable is true.
 * ExecuteImpl resolves the targets and aims the camera at one of them. It then either plays a coin
 * effect and emits a skill-invoke event that performs the level-ups in its first callback, or
 * levels them up directly when IsManageable is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models.Skills;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_startLevelUpBuildingsRandom)]
	[MultiPlayAction(false)]
	public class StartLevelUpBuildingsRandomAction : ActiveSkillAction
	{
		/// <summary>
		/// References are resolved against user.buildings at execution time, and targets that come
		/// back null are ignored.
		/// </summary>
		[SerializableField("targetBuildingHashes", "")]
		protected List<CollectionManager<BuildingModel>.Ref> m_targetBuildingHashes = new List<CollectionManager<BuildingModel>.Ref>();

		[SerializableField("collectedCoin", "ランクアップ直前に回収したコイン数")]
		protected long m_collectedCoin;
		public long collectedCoin{ get{ return m_collectedCoin; } }

		[SerializableField("needCoin", "必要なコイン")]
		protected long m_needCoin;

		/// <summary>
		/// Rebuilt on each read from m_needCoin alone, leaving the other two price components at
		/// zero.
		/// </summary>
		protected PriceModel price { get { return new PriceModel(m_needCoin, 0, 0); } }

		public StartLevelUpBuildingsRandomAction()
		{}

		public StartLevelUpBuildingsRandomAction(
			UserModel user,
			BuildingModel building,
			List<BuildingModel> targetBuildings,
			PriceModel price) : base(building)
		{
			// 支払うべき金額のセット
			m_needCoin = (long)price.coin;
			
			// 対象の建物のhashをセット
			m_targetBuildingHashes = targetBuildings.Select(h => new CollectionManager<BuildingModel>.Ref(h)).ToList();

			// とりあえずこのタイミングでの回収コインを求め、後ろ倒しなどの影響をうけないように記録
			m_collectedCoin = 0;
			foreach (var targetBuilding in targetBuildings)
			{
				// The total is taken once here, so later changes to the targets do not alter it;
				// for example, 50 plus 30 gives 80.
				m_collectedCoin += targetBuilding.GetCollectableCoins(user);
			}
		}

		public override bool PrepareImpl(UserModel context)
		{
			if (IsManageable(context))
			{
				context.Pay(this.price);
			}
			return base.PrepareImpl(context);
		}

		public override bool ExecuteImpl(UserModel user)
		{
			BuildingModel building = GetValue(user.buildings);
			StartLevelUpBuildingsRandom skillBase = building.activeSkill as StartLevelUpBuildingsRandom;

			List<BuildingModel> targets = m_targetBuildingHashes.Select(h => h.GetValue(user.buildings)).ToList();

			// ランクアップ処理をどこで実施するかは分からないので、処理を纏めておく
			System.Action buildingModelOperation = () =>
			{
				// Skipping null targets lets the remaining buildings still level up.
				foreach (var targetBuilding in targets.Where(t => t != null))
				{
					SkillOperation(user, targetBuilding);
				}
			};

			// スキルの対象となるビルの取得（見栄えのために利用する。回収コインは建物のIDごとにまとめて表示する）
			var context = new SkillInvokeContext(building, targets, () => {
				// Applies the level-ups first, then undoes the grid, UI and session locks set by
				// the second callback.
				buildingModelOperation.SafeInvoke();
				SingletonBehaviour<GridInput>.Instance.locker.Unlock();
				GameUI.Instance.UnlockInput();
				Session.current.ActionUnlock();
			}, () =>
			{
				Session.current.ActionLock();

				// COMMENT: アクション中にタップしてしまうと、バルーンの数値が即時で適応され、アニメーション終わりに再度最低値へと移動してしまい
				//          数値エフェクトが逆再生のような動きになってしまうため、そのBugの対策。
				SingletonBehaviour<GridInput>.Instance.locker.Lock();
				GameUI.Instance.LockInput();
			});
			// Choose picks the focus building from the non-null targets. The millisecond
			// parameters are scaled by 1/1000, so 2000 gives 2.0.
			BuildingModel experienceBuilding = targets.Where(t => t != null).ToList().Choose();

			// カメラ演出：ランクアップ対象の建物オブジェクトへ移動
			context.SetCameraMove(
					skillBase.skillParam.cameraTime / 1000f,
					experienceBuilding.pos,
					skillBase.skillParam.removeTime / 1000f);

			// オペレート実行
			if (IsManageable(user))
			{
				// 実際のスキルの付与
				PriceModel price = new PriceModel(-m_needCoin, 0, 0);
				// Shows the cost as a negative coin amount at the skill building's balloon; the
				// level-ups are left to the event context's callback.
				global::Singleton<CollectCoinEffect>.I.Shot(
						SingletonBehaviour<GridFacade>.Instance.Retrieve(building).balloonRoot.position, 
						price);

				user.Emit(UserModel.EventType.SKILL_INVOKE, context);
				return true;
			}
			else
			{
				// Without IsManageable, nothing was charged and no event is emitted, so the
				// level-ups are applied here directly.
				buildingModelOperation.SafeInvoke();
				return true;
			}
		}

		private void SkillOperation(UserModel user, BuildingModel targetBuilding)
		{
			// LevelUpStart for each target is wrapped in a separate Modify scope.
			using (user.buildings.Modify(targetBuilding, true))
			{
				targetBuilding.LevelUpStart(user);
			}
		}
	}

	internal static class StartLevelUpBuildingsRandomActionExtensions
	{
		public static StartLevelUpBuildingsRandomAction GetStartLevelUpBuildingsRandomActiveSkill(
			this IHasUserExecutor user,
				BuildingModel building,
				List<BuildingModel> targetBuildings,
				PriceModel skillCost)
		{
			// The built action is returned after Execute, so callers can read its collectedCoin.
			var action = new StartLevelUpBuildingsRandomAction(
					user as UserModel, building, targetBuildings, skillCost);
			user.Execute(action);
			return action;
		}
	}
}
