/*
 * Repairs a destroyed building by finishing its repairable ability. The action targets the first
 * RepairableAbilityModel on the building and also keeps a reference to the building and its
 * version. PrepareImpl rejects an ability that is already locked, charges the final repair price
 * when the user can manage the building, and locks the ability. ExecuteImpl finds the building and
 * ability again and finishes the ability. The extension picks the gold subclass when the final
 * price contains gold.
 */
using System.Linq;

namespace President.Models
{
    /// <summary>
    /// <c>PresidentAction</c>
    /// </summary>
    [PresidentAction(ActionType.Ability_buildingRepair)]
    [MultiPlayAction(false)]
    [DontBuffer]
    public class RepairBuildingAbilityAction : SingleTargetAction<BuildingAbilityModel>
    {
        [SerializableField("buildingHash")]
        protected CollectionManager<BuildingModel>.Ref m_building;

        /// <summary>
        /// The building version is recorded when the action is created.
        /// </summary>
        [SerializableField("buildingVersion")]
        protected int m_buildingVersion;

        public RepairBuildingAbilityAction() { }
        /// <summary>
        /// The first RepairableAbilityModel on the building is the target; if there is none, the
        /// base receives null.
        /// </summary>
        public RepairBuildingAbilityAction(BuildingModel building)
            : base(building.abilities.OfType<RepairableAbilityModel>().FirstOrDefault())
        {
            m_building = new CollectionManager<BuildingModel>.Ref(building);
            m_buildingVersion = building.version;
        }

        public override bool PrepareImpl(UserModel context)
        {
            BuildingModel building = m_building.GetValue(context.buildings);
            BuildingAbilityModel ability = GetValue(building.abilities);

            // A locked ability stops preparation before anything is paid.
            if(IsLocked(ability))
            {
                return false;
            }

            if(IsManageable(context))
            {
                // The final price is computed again here, so it can differ from the price the
                // extension used to choose the class.
                var price = context.GetFinalPrice(building.RepairPrice());
                context.Pay(price);
            }

            // Locking after paying makes a second repair of the same ability fail at IsLocked.
            Lock(ability);
            return base.PrepareImpl(context);
        }

        public override bool ExecuteImpl(UserModel context)
        {
            // Returns false when either the building or its ability can no longer be found.
            var building = m_building.GetValue(context.buildings);
            if(building != null)
            {
                BuildingAbilityModel ability = GetValue(building.abilities);
                if(ability != null)
                {
                    context.buildings.FinishAbility(building, ability, context);
                    building.Emit(BuildingModel.EventType.NONE);
                    self.SetDirty(true, true);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }
    }

    [PresidentAction(ActionType.Ability_buildingRepairWithGold)]
    [MultiPlayAction(false)]
    [DontBuffer]
    public class RepairBuildingAbilityWithGoldAction : RepairBuildingAbilityAction
    {
        [SerializableField("gold")]
        protected int m_gold;

        public RepairBuildingAbilityWithGoldAction() { }
        public RepairBuildingAbilityWithGoldAction(BuildingModel building, PriceModel price)
            : base(building)
        {
            // Only the gold part is kept, truncated to int; the amount actually paid comes from
            // PrepareImpl's own price.
            m_gold = (int)price.gold;
        }

        public int gold
        {
            get { return m_gold; }
        }
    }

    static class RepairBuildingAbilityActionExtensions
    {
        /// <summary>
        /// 破壊された建物の修理アクション生成用拡張
        /// </summary>
        public static PresidentAction RepairBuilding(this IHasUserExecutor user, BuildingModel building)
        {
            // The executor must be a UserModel, since the as-cast yields null otherwise.
            var context = user as UserModel;
            var price = context.GetFinalPrice(building.RepairPrice());
            PresidentAction action = null;
            // A final price with no gold uses the plain action; any gold, for example 5, uses the
            // subclass that records it.
            if(price.gold == 0)
            {
                action = new RepairBuildingAbilityAction(building);
            }
            else
            {
                action = new RepairBuildingAbilityWithGoldAction(building, price);
            }
            return user.Execute(action);
        }
    }
}
