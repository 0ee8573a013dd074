/*
 * Removes a user's own building by paying gold in place of the item it needs. The constructor
 * prices the first needed item in gold, and PrepareImpl charges that amount. ExecuteImpl detaches
 * mining, deletes the building, grants its reward when the user can manage it, and removes it. If
 * the item has a nextBuilding, ExecuteImpl then places that building at the same spot with the
 * same hash. The extension uses this action for the owner and ReleaseObjectWithGoldAction for
 * anyone else.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// ユーザの建物を回収するActionクラス
    /// </summary>
    [PresidentAction(ActionType.Building_deleteWithGold)]
    [MultiPlayAction(true)]
    public class ReleaseUserBuildingWithGoldAction : BuildingAction
    {
        [SerializableField("gold")]
        protected int gold;

        public ReleaseUserBuildingWithGoldAction() { }
        public ReleaseUserBuildingWithGoldAction(BuildingModel building)
            : base(building)
        {

            var def = building.def.needItems.FirstOrDefault();
            // Only the first needed item counts; its item and count become a gold price, which is
            // truncated to int.
            var price = new List<ItemModel>() { new ItemModel(def.item, def.count) }.GetGoldPrice();
            this.gold = (int)price.gold;
        }

        public override bool PrepareImpl(UserModel user)
        {
            var price = new PriceModel(0, gold, 0);
            // The gold is charged in the prepare phase, before the building is touched.
            user.Pay(price);
            return true;
        }

        /// <summary>
        /// 対象指定型
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public override bool ExecuteImpl(UserModel user)
        {
            var userBuilding = GetValue(user.buildings);
            Session.current.minings.RemoveFromBuildingModel(userBuilding);
            userBuilding.Delete();

            // Obstacle removal and the reward happen only when the user manages the building; the
            // building is removed in either case.
            if (IsManageable(user))
            {
                user.missions.RemoveObstacle(userBuilding.def);
                ////報酬
                userBuilding.Apply(user);
            }
            userBuilding.PurgeInsufficients();
            user.buildings.Remove(userBuilding);

            var def = userBuilding.def.needItems.FirstOrDefault();
            // This is the same first needed item as in the constructor. If it has a nextBuilding,
            // that building replaces the removed one at the same x, y, rotation and hash, is
            // completed at once, and starts at version 0.
            if (def.nextBuilding != null)
            {
                var building = new BuildingModel(def.nextBuilding.defaultParam , userBuilding.x , userBuilding.y , userBuilding.rotation , userBuilding.hash , user , 0);
                building.CompleteNow(user);
                user.buildings.Add(building);
            }

            self.SetDirty(false, false);
            return true;
        }
    }

    static class ReleaseObjectWithGoldActionExtensions
    {

        /// <summary>
        /// 建物を撤去
        /// </summary>
        /// <param name="user"></param>
        /// <param name="building"></param>
        public static void ReleaseWithGold(this UserModel user, BuildingModel building)
        {
            // The owner's id decides which of the two actions is run.
            if (building.user.id == user.id)
            {
                user.Execute(new ReleaseUserBuildingWithGoldAction(building));
            }
            else
            {
                user.Execute(new ReleaseObjectWithGoldAction(building));
            }
        }
    }

}
