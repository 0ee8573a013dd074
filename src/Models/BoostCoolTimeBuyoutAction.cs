/*
 * Defines the paid action that ends a buyout's cooldown early. It also defines an extension method
 * that builds the action and runs it through UserModel.Execute. The constructor prices the time
 * still left. PrepareImpl locks the buyout and charges gold. ExecuteImpl removes the locked buyout
 * from the session and boosts the building's cooldown.
 */
using System;

namespace President.Models
{
    [PresidentAction(ActionType.Buyout_boostCoolTimeBuyoutWithGold)]
    [MultiPlayAction(true)]
    public class BoostCoolTimeBuyoutAction : BuildingAction
    {
        [SerializableField("buyoutHash", "BuyoutModel")]
        protected CollectionManager<BuyoutBuildingModel>.Ref m_buyout;

        [SerializableField("gold")]
        protected int m_gold;
        
        public BoostCoolTimeBuyoutAction(){}
        public BoostCoolTimeBuyoutAction(Buildings buildings, BuyoutBuildingModel model) : base(model.branchHash.GetValue(buildings))
        {
            // The time still left is ADD_COOLTIME minus the time since completedAt; for example,
            // with a 30-minute ADD_COOLTIME and 10 minutes elapsed, 20 minutes are priced.
            var target = (BuyoutBuildingModel.ADD_COOLTIME - (TimeProvider.time - model.completedAt));
            m_buyout = new CollectionManager<BuyoutBuildingModel>.Ref(model);
            m_gold = (int)PriceModel.TimeBoostGold(target).gold;
        }
        
		/// <summary>
		/// ロックをする処理
		/// </summary>
        public override bool PrepareImpl(UserModel user)
        {
            var model = m_buyout.GetValue(currentSession.buyouts);

            // The buyout is locked only if it exists and is not already locked; in that case gold
            // is charged only when IsManageable(user) holds. The method returns true in every
            // case.
            if(model != null && !IsLocked(model))
            {
                model.Lock();

                if(IsManageable(user))
                    user.Pay(new PriceModel(0, m_gold, 0));
            }

            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var model = m_buyout.GetValue(currentSession.buyouts);

            if(model != null)
            {
                // The boost is applied only when the lock from PrepareImpl is still held;
                // otherwise the action's lock list is cleared and nothing is changed.
                if(model.IsLocked())
                {
                    var building = GetValue(user.buildings);

                    // The buyout leaves the session's list before the building is boosted and
                    // unlocked, and the session is then marked dirty so the change is saved.
                    currentSession.buyouts.Remove(model);
                    building.BoostBuyoutCoolTime(building, building.user);

                    model.Unlock();
                    
                    currentSession.SetDirty();
                }
                else
                {
                    LockListClear();
                }
            }

			return true;
        }
    }

    static class BoostCoolTimeBuyoutActionExtensions
    {
        public static BoostCoolTimeBuyoutAction BuyoutCoolTimeBoost(this UserModel user, BuyoutBuildingModel model)
        {
            var action = new BoostCoolTimeBuyoutAction(user.buildings, model);
            return user.Execute(action);
        }
    }

}
