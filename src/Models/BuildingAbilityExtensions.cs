/*
 * Extension queries that read a building's ability list to answer status questions: whether it is
 * broken or repairable, whether it is silenced, what a repair costs, and which multipliers apply
 * to coin collection and active skills. Each query scans building.abilities for a concrete ability
 * type, so the answer depends only on which ability subclasses are present. Several of the queries
 * treat a null list as having no abilities. RepairPrice builds on IsRepairable, and the ability
 * kinds in BuildingAbilityModel.Kinds.cs supply the coefficients read here.
 */
using System.Linq;

namespace President.Models
{
  public static class BuildingAbilityExtensions
  {
    public static bool PossibleBroken(this BuildingModel building) {
      return building.def.isSpecial; //特殊建物のみtrue
    }

    /// <summary>
    /// 攻められて壊れているか          
    /// </summary>
    public static bool IsBrokenFromAttacker(this BuildingModel building) {      
      if (building.abilities != null)
      {
        foreach (var ability in building.abilities)
        {
          if (ability is BrokenBuildingAbilityModel)
          {
            return true;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// 壊れているか修理できる
    /// </summary>
    public static bool IsBrokenRestore(this BuildingModel building,bool ignoreBreakdown=false) {
      if (building.abilities != null)
      {
        foreach (var ability in building.abilities)
        {
          // A repairable ability always counts. A broken-by-attack ability counts only when
          // ignoreBreakdown is false, so with ignoreBreakdown true a building holding only a
          // BrokenBuildingAbilityModel returns false.
          if (ability is RepairableAbilityModel || (ability is BrokenBuildingAbilityModel && !ignoreBreakdown))
          {
            return true;
          }
        }
      }
      return false;
    }
      
    public static bool IsSilence(this BuildingModel building) {
      return building.abilities != null && building.abilities.Any(a => a is SilenceAbilityModel);
    }

    public static bool HasSkillPriceAbility(this BuildingModel building)
    {
      return building.abilities != null && building.abilities.OfType<SkillPriceIncreasingAbilityModel>().Any();
    }

    public static bool IsRepairable(this BuildingModel building)
    {
      return building.abilities.OfType<RepairableAbilityModel>().Any();
    }

    public static PriceModel RepairPrice(this BuildingModel building)
    {
      if (!IsRepairable(building)) {
        return null;
      }
      // The repair cost is the building's repairCoin in the first price slot, with the other two
      // amounts zero; buildings without a repairable ability get null instead of a price.
      return new PriceModel(building.buildingParam.repairCoin, 0, 0);
    }

    /// <summary>
    /// コイン回収速度の取得
    /// </summary>
    public static float CollectCoinSpeed(this BuildingModel building) {
      if (building.abilities != null)
      {
        // Only the first high-speed ability is used, and a second one adds nothing. Without one,
        // the neutral factor 1.0 leaves collection speed unchanged.
        var a = building.abilities.OfType<HighSpeedCollectAbilityModel>().FirstOrDefault();
        if (a != null) {
          return a.coefficient;
        }
      }
      return 1.0f; //基本倍率 = 1.0倍
    }

    //スキル時の収益倍率
    public static float GetActiveSkillPriceCoefficient(this BuildingModel building)
    {
      
      // Skill-price abilities take precedence, and their coefficients are added rather than
      // multiplied: two abilities with 0.5 and 1.5 give 2.0, and no base 1.0 is added.
      var skillPrice = building.abilities.OfType<SkillPriceIncreasingAbilityModel>().ToList ();
      if (skillPrice.Any()) {
        return skillPrice.Select (a => a.coefficient).Sum ();
      } 
      // The first exchange ability decides only when no skill-price ability exists, and it
      // computes its factor from the building itself; with neither kind present the result is 1.0.
      var exchange = building.abilities.OfType<ExchangePointToPeopleAbilityModel> ().ToList ();
      if (exchange.Any()) {
        float coefficient = 1.0f;
        var model = exchange.FirstOrDefault ();
        if (model != null) {
          coefficient = exchange.FirstOrDefault().CalcCoefficient(building);
        }
        return coefficient;
      } 

      return 1.0f;
    }
  }
}
