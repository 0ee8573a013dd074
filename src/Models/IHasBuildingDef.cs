/*
 * Extension predicates and lookups over buildings and their defs, plus a wrapper that exposes a
 * building parameter def by reference. The BuildingModel overloads read the model's own flags. The
 * IHasBuildingDef overloads read the def and return false or null when the def is null. The
 * parameter predicates test whether a need, population, capacity or coin value is positive. The
 * asset lookups select the def's assets for the model's rotation and a lower flag.
 */
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models.Defs;
using UnityEngine;

namespace President.Models
{
    public static class IHasBuildingDefExtensions
    {
        #region BuildingModel拡張

        /// <summary>
        /// When the static type is BuildingModel, overload resolution picks these over the
        /// interface versions below, so the model's own flags are used.
        /// </summary>
        public static bool IsRoad(this BuildingModel model)
        {
            return model.isRoad;
        }

        public static bool IsRail(this BuildingModel model)
        {
            return model.isRail;
        }

        public static bool IsRailCrossing(this BuildingModel model)
        {
            return model.isRailCrossing;
        }

        public static bool IsBridge(this BuildingModel model)
        {
            return model.isBridge;
        }

        public static bool IsWaterway(this BuildingModel model)
        {
            return model.isWaterway;
        }

        #endregion

        #region IHasBuildingDef拡張

        public static bool IsRoad(this IHasBuildingDef model)
        {
            return model.def != null && model.def.isRoad;
        }

        public static bool IsBridge(this IHasBuildingDef model)
        {
            return model.def != null && model.def.isBridge;
        }

        public static bool IsWaterway(this IHasBuildingDef model)
        {
            return model.def != null && model.def.isWaterway;
        }

        /// <summary>
        /// False when def is null; otherwise reads isHead from the def's type.
        /// </summary>
        public static bool IsHead(this IHasBuildingDef model)
        {
            return model.def != null && model.def.type.isHead;
        }

        public static BuildingParameterDef GetDefaultParam(this IHasBuildingDef model)
        {
            return model.def == null ? null : model.def.defaultParam;
        }


        public static BuildingParameterDef GetLastParam(this IHasBuildingDef model)
        {
            return model.def == null ? null : model.def.lastParam;
        }



        /// <summary>
        /// 現在存在しないものも含め、持っているアセットを返す
        /// </summary>
        public static IEnumerable<STuple<AssetLocation, AssetLocation>> GetAllAssets(this IHasBuildingDef model)
        {
            // Unlike the other lookups here, this one does not check def for null, so it requires
            // a def.
            return model.def.allAssets;
        }

        /// <summary>
        /// 回転も考慮し、現在利用するアセットを返す。
        /// </summary>
        public static IEnumerable<STuple<AssetLocation, AssetLocation>> GetRequiredAssets<T>(this T model) where T : IHasBuildingDef, IBuildingModel
        {
            // Uses the static BuildingModel.isLower as the lower flag.
            return model.GetRequiredAssets(BuildingModel.isLower);
        }

        public static IEnumerable<STuple<AssetLocation, AssetLocation>> GetRequiredAssets<T>(this T model, bool isLower) where T : IHasBuildingDef, IBuildingModel
        {
            // Because of the type constraint, both casts succeed for any non-null model, so the
            // empty result below occurs only for null.
            var bm = model as IBuildingModel;
            var hbd = model as IHasBuildingDef;

            if (hbd == null || bm == null) return Enumerable.Empty<STuple<AssetLocation, AssetLocation>>();

            return hbd.def.GetRequiredAssets(bm.rotation, isLower);
        }

        /// <summary>
        /// All of these are strict greater-than-zero tests, so a value of zero counts as absent.
        /// </summary>
        public static bool RequireElectricity(this IHasBuildingParameter self)
        {
            return self.GetNeedElectricity() > 0;
        }

        public static bool RequireWater(this IHasBuildingParameter self)
        {
            return self.GetNeedWater() > 0;
        }

        public static bool HasPeople(this IHasBuildingParameter self)
        {
            return self.GetPeople() > 0;
        }

        public static bool ReceivePeople(this IHasBuildingParameter self)
        {
            return self.GetPeopleCapacity() > 0 ;
        }

        public static bool HasCoin(this IHasBuildingParameter self)
        {
            return self.GetIncreaseCoin() > 0;
        }
        #endregion


    }

    /// <summary>
    /// Lets code that takes IHasBuildingParameter work from a def alone, without a placed building.
    /// The BuildingDef constructor uses that def's default parameter.
    /// </summary>
    public class TemporaryBoundBuilding : IHasBuildingParameter
    {
        Def<BuildingParameterDef>.Ref m_building;

        public TemporaryBoundBuilding(BuildingDef building)
        {
            m_building = building.defaultParam.Reference;
        }

        public TemporaryBoundBuilding(BuildingParameterDef building)
        {
            m_building = building.Reference;
        }

        /// <summary>
        /// Explicit implementation: buildingParam is reachable only through the interface, and it
        /// resolves the reference on each read.
        /// </summary>
        BuildingParameterDef IHasBuildingParameter.buildingParam
        {
            get { return m_building.Value; }
        }
    }
}
