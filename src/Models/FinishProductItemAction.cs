/*
 * Collects the output of a selectable production run from a building. The constructor stores the
 * collectable count, the rate change and a time offset scaled by the building's production speed.
 * PrepareImpl locks the building; ExecuteImpl hands count and rate to CollectProduct and then
 * unlocks, so the two must run in that order.
 */
using System;
using President.Models.Defs;

namespace President.Models
{
    [PresidentAction(ActionType.Product_collect, "選択式生成アイテムを回収")]
    [MultiPlayAction(false)]
    public class FinishProductItemAction : BuildingAction
    {
        [TemporaryOptional]
        [SerializableField("offsetTime", "停電期間を送る")]
        protected TimeSpan m_offset = default(TimeSpan);

        [Optional]
        [SerializableField("count", "回収したアイテムの個数")]
        protected int m_count = 0;

        [Optional]
        [SerializableField("rate", "スキルなどで追加される倍率")]
        protected int m_rate = 0;

        public FinishProductItemAction()
        {
        }

        public FinishProductItemAction(BuildingModel building) : base(building)
        {
            // The offset is the building's collected-at offset multiplied by its production speed,
            // and is stored for serialization.
            this.m_offset = building.GetCollectedAtOffset().Mul(building.speedForProduce);
            m_count = building.GetCollectableProductCount();
            m_rate = building.GetAmountOfChangeProductItemRate();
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
            var building = this.GetValue(user.buildings);
            this.Lock(building);

            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetValue(user.buildings);
            // Only the action's own user receives the product and is marked dirty; for any other
            // executing user the building only has its lock released.
            if (this.self.id == user.id)
            {
                building.CollectProduct(user, building, m_count, m_rate);
                user.SetDirty(false, false);
            }
            // Unlock sits outside the user check, so the lock taken in PrepareImpl is released for
            // every executing user that reaches this point.
            this.Unlock(building);

            return true;
        }
    }

    static class FinishProductItemActionExtensions
    {
        public static FinishProductItemAction ProduceComplete(this IHasUserExecutor user, BuildingModel model)
        {
            var action = new FinishProductItemAction(model);
            return UserActionExecutions.Execute(user, action);
        }
    }
}
