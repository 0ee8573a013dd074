/*
 * Spends coins to start a level-up on a target building, which may be the skill's own building.
 * The constructor fixes the cost and a coin count, PrepareImpl pays, and ExecuteImpl either levels
 * up at once or hands a SkillInvokeContext on through a SKILL_INVOKE event. That context carries
 * callbacks that lock input and later perform the level-up and unlock. The extension executes the
 * action and returns it so callers can read collectedCoin.
 */
using System;
using System.Collections.Generic;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Models
{
    /// <summary>
    /// 【スキル】ランクアップ
    /// </summary>
    [MultiPlayAction(false)]
    [PresidentAction(ActionType.BuildingSkill_startLevelUpBuildingRandom)]
    public class StartLevelUpBuildingRandomAction : DoubleTargetActiveSkillAction<BuildingModel>
    {

        #region Serializable Members

        [SerializableField("collectedCoin", "ランクアップ直前に回収したコイン数")]
        protected long m_collectedCoin;
        
        [SerializableField("needCoin", "必要なコイン")]
        protected long m_needCoin;    
        
        #endregion
        
        public StartLevelUpBuildingRandomAction() : base() { }
        public StartLevelUpBuildingRandomAction(
            UserModel user,
            BuildingModel building,
            BuildingModel targetBuilding,
            PriceModel price    // 必要なコイン
           )
            : base(building, building == targetBuilding ? null : targetBuilding)
        {
            m_needCoin = (long)price.coin;
            // Captured at construction, before the level-up, from what the target could collect at
            // that moment.
            m_collectedCoin = targetBuilding.GetCollectableCoins (user, null);
        }

        /// <summary>
        /// ランクアップ直前に回収したコイン数
        /// </summary>
        public long collectedCoin
        {
            get { return m_collectedCoin; }
        }
        
        /// <summary>
        /// コスト情報を取得する
        /// </summary>
        protected PriceModel price
        {
            get
            {
                // Only the coin amount is serialized, so the price is rebuilt on each access with
                // zero for the other two fields.
                return new PriceModel(m_needCoin, 0, 0);
            }
        }
        
        public override bool PrepareImpl(UserModel context)
        {
            // The cost is paid only when IsManageable holds for the user, and it is paid before
            // the base preparation runs.
            if (IsManageable (context)) {
                context.Pay (price);
            }
            return base.PrepareImpl(context);
        }
        
        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetPrimaryValue (user.buildings);
            BuildingModel m_targetBuilding = null;
            
            if (this.secondaryTarget.isValid) {
                m_targetBuilding = this.GetSecondaryValue (user.buildings);
            } else {
                m_targetBuilding = building;
            }
            
            var skillParam = building.activeSkill as StartLevelUpBuildingRandom;
            var targets = new List<BuildingModel> ();
            targets.Add (m_targetBuilding);

            var operation = new Action(() => {
                SkillOperation (user, m_targetBuilding);
            });

            // The second callback takes the session, grid and UI locks; the first runs the
            // level-up and then releases those same three locks, so the two must stay paired.
            var invokeContext = new SkillInvokeContext(building, targets, () => {
                 operation.SafeInvoke();
                GridInput.Instance.locker.Unlock();
                GameUI.Instance.UnlockInput();
                Session.current.ActionUnlock();
            }, () => {
                Session.current.ActionLock();
                GridInput.Instance.locker.Lock();
                GameUI.Instance.LockInput();
            });
            // Camera and removal times are divided by 1000, so a cameraTime of 1500 becomes 1.5f.
            invokeContext.SetCameraMove(skillParam.skillParam.cameraTime / 1000.0f, m_targetBuilding.pos, skillParam.skillParam.removeTime / 1000.0f);

            if (IsManageable(user))
            {
                // スキルコインのにゅっとクンバルウ演出
                var price = new PriceModel(-m_needCoin, 0, 0);
                Singleton<CollectCoinEffect>.I.Shot(GridFacade.Instance.Retrieve(building).balloonRoot.position, price);

                user.Emit(UserModel.EventType.SKILL_INVOKE, invokeContext);
            }
            else {
                // Without IsManageable there is no coin effect, no event and no input lock; the
                // level-up runs directly.
                operation.SafeInvoke();
            }

            return true;
        }
        
        private void SkillOperation(UserModel user, BuildingModel targetBuilding)
        {
            // The level-up starts inside the Modify scope, so the buildings collection wraps the
            // change with a NONE event type.
            using (user.buildings.Modify(targetBuilding, true, BuildingModel.EventType.NONE))
            {
                targetBuilding.LevelUpStart(user);
            }		
        }
    }

    internal static class StartLevelUpBuildingRandomActionExtensions
    {
        public static StartLevelUpBuildingRandomAction GetStartLevelUpBuildingRandomActiveSkill(this IHasUserExecutor user
            , BuildingModel building
            , BuildingModel targetBuilding
            , PriceModel skillCost
        )
        {
            var action = new StartLevelUpBuildingRandomAction(user as UserModel, building, targetBuilding, skillCost);
            user.Execute(action);
            return action;
        }
    }
}
