/*
 * Yes-or-no unlock-mission condition, met when any building of the configured definition or of its
 * promotion targets exists that is not a BlankBuildingModel and not pending promotion.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using President.Models.Defs;
using UnityEngine;
using Message;
namespace President.Models
{
    /// <summary>
    /// 解放ミッション用
    /// ミッションビルと昇格ビル全ての内、1体でも建設されていると達成
    /// </summary>
    [SubClass(ConditionType.RELEASE_BUILDING), StaticSerializable]
    public class ReleaseBuildingCondition : BuildingCondition
    {
        /// <summary>
        /// The target is fixed at 1 to match the 0-or-1 progress.
        /// </summary>
        public override long GetTargetValue() { return 1; }

        /// <summary>
        /// 現在達成度を取得します.
        /// </summary>
        public override long GetCurrentValue(UserModel user)
        {
            if(building == null)
            {
                // A null definition raises an exception naming the condition id rather than
                // returning 0.
                throw new System.InvalidOperationException("Release mission target not Found. condtion id " + id);
            }
            
            var allBuildings = BuildingPromotionDef.GetAllPromoteBuilding(building);
            // The configured definition itself is added so it counts alongside its promotion
            // targets.
            allBuildings.Add(building);
            var isClear = allBuildings.Any(b =>
            {
                var buildings = user.buildings.Gets(b);
                // Unlike RankUpBuildingCondition, there is no Own(user) filter and no exact def
                // match; only blank models and buildings flagged toBePromoted are excluded.
                return buildings.Any(x => !(x is BlankBuildingModel) && !x.toBePromoted);
            });
            return isClear ? 1 : 0;
        }
    }
}
