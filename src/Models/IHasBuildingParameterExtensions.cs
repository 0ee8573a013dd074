/*
 * Reads a building's parameter record (buildingParam) and derives values from it: shape, costs,
 * electricity and water balance, coin rate, the coins an attack takes, and the highest level. Most
 * methods return one field unchanged. The rest combine them; for example,
 * GetCollectableCoinsByAttack goes through IsCoinSupplier and GetIncreaseCoin. The class holds no
 * state, so every result is recomputed from buildingParam on each call.
 */
using UnityEngine;
using System;
using President.Models.Defs.Internals;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Models
{
  public static class IHasBuildingParameterExtensions {
    public static Vector2 GetRawShape(this IHasBuildingParameter building) {
      return building.buildingParam.building.shape;
    }

    /// <summary>
    /// Rotation is handled by buildingParam.GetRotatedShape, while GetRawShape reads the unrotated
    /// shape straight from the building def.
    /// </summary>
    public static Vector2 GetShape(this IHasBuildingParameter building, bool rot) {
      return building.buildingParam.GetRotatedShape(rot);
    }
    public static int GetCost(this IHasBuildingParameter building) {
      return building.buildingParam.cost;
    }
    public static int GetCoin(this IHasBuildingParameter building) {
      return building.buildingParam.coin;
    }
    /// <summary>
    /// Returns the net electricity. A positive output wins and the need is ignored: electricity 3
    /// with need 5 gives 3. Otherwise the need is returned negated: electricity 0 with need 5 gives
    /// -5.
    /// </summary>
    public static int GetDiffElectricity(this IHasBuildingParameter building) {
      if (building.GetElectricity() > 0) {
        return building.GetElectricity();
      }
      return 0 - building.GetNeedElectricity();
    }
    /// <summary>
    /// Applies the same rule as GetDiffElectricity to water: a positive supply is returned as is,
    /// otherwise the need is negated.
    /// </summary>
    public static int GetDiffWater(this IHasBuildingParameter building) {
      if (building.GetWater() > 0) {
        return building.GetWater();
      }
      return 0 - building.GetNeedWater();
    }
    public static int GetNeedElectricity(this IHasBuildingParameter building) {
      return building.buildingParam.needElectricity;
    }
    public static int GetNeedWater(this IHasBuildingParameter building) {
      return building.buildingParam.needWater;
    }
    public static int GetElectricity(this IHasBuildingParameter building) {
      return building.buildingParam.electricity;
    }
    public static int GetWater(this IHasBuildingParameter building) {
      return building.buildingParam.water;
    }
    public static ScalableTimeSpan GetNeedTime(this IHasBuildingParameter building) {
      return building.buildingParam.needTime;
    }
    public static Vector2 GetEffectRange(this IHasBuildingParameter building) {
      return building.buildingParam.effectRange;
    }
    public static int GetPeopleCapacity(this IHasBuildingParameter building) {
      return building.buildingParam.peopleCapacity;
    }
    public static int GetPeople(this IHasBuildingParameter building) {
      return building.buildingParam.people;
    }
    /// <summary>
    /// Coins per minute are increaseCoin divided by increaseTime.TotalMinutes: 30 coins every 15
    /// minutes gives 2.0. A building with zero increaseCoin returns 0 whatever its time is.
    /// </summary>
    public static double GetIncreaseCoinPerMin(this IHasBuildingParameter building) {
      IBuildingParameter param = building.buildingParam;
      if (param.increaseCoin == 0) {
        return 0;
      }
      return param.increaseCoin / param.increaseTime.TotalMinutes;
    }
    /// <summary>
    /// The cases are tried in order. A head building yields the value of its GetCoinActiveSkill, or
    /// 0 when its active skill is absent or of another kind. A coin supplier yields its
    /// increaseCoin rounded with Round.ToInt. A building with people capacity yields that capacity.
    /// Anything else yields 0.
    /// </summary>
    public static int GetCollectableCoinsByAttack(this IHasBuildingParameter building) {
      if (building.buildingParam.building.IsHead()) {
        GetCoinActiveSkill activeSkill = building.buildingParam.building.activeSkill as GetCoinActiveSkill;
        if (activeSkill != null) {
          return (int)activeSkill.skillParam.value;
        }
        return 0;
      } else if (building.IsCoinSupplier()) {
        return Round.ToInt(building.GetIncreaseCoin() * 1);
      } else if (building.GetPeopleCapacity() > 0) {
        return Round.ToInt(building.GetPeopleCapacity() * 1);
      } else {
        return 0;
      }
    }
    public static ScalableTimeSpan GetIncreaseTime(this IHasBuildingParameter building) {
      return building.buildingParam.increaseTime;
    }
    public static double GetIncreaseCoin(this IHasBuildingParameter building) {
      return building.buildingParam.increaseCoin;
    }
    public static ScalableTimeSpan GetBuyoutTime(this IHasBuildingParameter building) {
      return building.buildingParam.buyoutTime;
    }
    /// <summary>
    /// Counts neighbours as the perimeter of the unrotated shape in cells: a 3x2 shape gives 3*2 +
    /// 2*2 = 10. Rotation would swap x and y and leave the sum the same.
    /// </summary>
    public static int GetNeighboringCount(this IHasBuildingParameter building) {
      var shape = building.GetShape(false);
      return (int)(shape.x * 2 + shape.y * 2);
    }
    /// <summary>
    /// Applies the same test as IsCoinSupplier: a positive increaseCoin and an increaseTime above
    /// zero.
    /// </summary>
    public static bool CanProduceCoin(this IHasBuildingParameter building) {
      return building.GetIncreaseCoin() > 0 && building.GetIncreaseTime() > TimeSpan.Zero;
    }
    /// <summary>
    /// A building completes on its own only when its build time is zero and its type is not a head
    /// type.
    /// </summary>
    public static bool CanCompleteAutomatically(this IHasBuildingParameter building) {
      return building.GetNeedTime().Equals(TimeSpan.Zero) && !building.buildingParam.building.type.isHead;
    }

    public static bool IsCoinSupplier(this IHasBuildingParameter building) {
      return building.GetIncreaseCoin() > 0 && building.GetIncreaseTime() > TimeSpan.Zero;
    }

    public static bool IsPeopleSupplier(this IHasBuildingParameter building) {
      return building.GetPeopleCapacity() > 0;
    }

    public static bool IsElectricitySupplier(this IHasBuildingParameter building) {
      return building.GetElectricity() > 0;
    }

    public static bool IsWaterSupplier(this IHasBuildingParameter building) {
      return building.GetWater() > 0;
    }

    public static bool IsParkOrPublic(this IHasBuildingParameter building) {
      BuildingTypeDef type = building.buildingParam.building.type;
      return type.isPark || type.isPublic;
    }

    /// <summary>
    /// Here a building counts as effective exactly when it has people capacity.
    /// </summary>
    public static bool IsEffective(this IHasBuildingParameter building) {
      return building.IsPeopleSupplier();
    }

    public static int GetProductItemNum(this IHasBuildingParameter building) {
      return building.buildingParam.productItemNum;
    }

    public static int GetLevel(this IHasBuildingParameter self) {
      return self.buildingParam.level;
    }

    /// <summary>
    /// Follows GetNext from the current parameter to the last one and returns that parameter's
    /// level. The walk stops after 1000 steps, so a chain that never ends yields the level reached
    /// at that point.
    /// </summary>
    public static int GetMaxLevel(this IHasBuildingParameter self) {
      BuildingParameterDef b = self.buildingParam;
      for (int count = 0; count < 1000; count++) {
        BuildingParameterDef next = b.GetNext();
        if (next == null) break;
        b = next;
      }
      return b.GetLevel();
    }

    public static PriceModel GetLevelUpPrice(this IHasBuildingParameter building) {
      return building.buildingParam.levelUpPrice;
    }

    public static bool IsProductSupplier(this IHasBuildingParameter building) {
      return building.HasProductItem();
    }

    /// <summary>
    /// An item supplier has either product items or generated items, while IsProductSupplier checks
    /// product items only.
    /// </summary>
    public static bool IsItemSupplier(this IHasBuildingParameter building) {
      return building.HasProductItem() || building.HasGenerateItem();
    }

    /// <summary>
    /// A building qualifies if it produces coin, has people capacity, or is a head. The head test
    /// here asks buildingParam.IsHead() directly.
    /// </summary>
    public static bool CanProduceCoinByAttack(this IHasBuildingParameter building) {
      return building.CanProduceCoin() || building.GetPeopleCapacity() > 0 || building.buildingParam.IsHead();
    }
  }
}
