/*
 * Concrete building ability kinds, each tagged with a SubClass attribute that names its
 * BuildingAbilityType. The fire and monster damage kinds carry only a start time and a hash, and
 * they inherit from RepairableAbilityModel, which is the type the repair and broken checks in
 * BuildingAbilityExtensions look for. HighSpeedCollectAbilityModel stores the coin collection
 * multiplier read by CollectCoinSpeed. TimeLimitAbilitModel adds a list of effect file names and
 * an availability window between startedAt and completedAt. Its subclasses differ only in their
 * type tag, except smog, which picks a different effect depending on who owns the building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models{

  /// <summary>
  /// コイン回収速度増加技能
  /// </summary>
  [SubClass(BuildingAbilityType.HIGH_SPEED_COLLECT_COIN)]
  public class HighSpeedCollectAbilityModel : BuildingAbilityModel {

    /// <summary>
    /// 具体的な数値を取得
    /// </summary>
    [SerializableField("coefficient", "係数")]
    protected XorFloat m_coefficient;

    public HighSpeedCollectAbilityModel() {}

    /// <summary>
    /// The float coefficient is stored in the XorFloat field on assignment and cast back to float
    /// by the coefficient getter.
    /// </summary>
    public HighSpeedCollectAbilityModel(DateTime start, DateTime complete, string hash, float coefficient) : base(start, complete, hash) {
      m_coefficient = coefficient;
    }

    /// <summary>
    /// 増加量を取得
    /// </summary>
    /// <value>The speed.</value>
    public float coefficient {
      get {
        return (float)m_coefficient;
      }
    }

    /// <summary>
    /// Deleting the ability resets the multiplier to 1.0, the same neutral factor CollectCoinSpeed
    /// returns when no such ability exists, so a building that still holds the deleted ability
    /// collects at normal speed.
    /// </summary>
    public override void DeleteInvoke(UserModel user, BuildingModel building) {
      //速度増加量を0にする
      m_coefficient = 1.0f;
    }
  }

  /// <summary>
  /// 火事発生
  /// </summary>
  [SubClass(BuildingAbilityType.FIRE)]
  public class FireBuildingAbilityModel : RepairableAbilityModel {
    
    public FireBuildingAbilityModel() {}

    /// <summary>
    /// Damage kinds pass only a start time and a hash to the repairable base, with no completion
    /// time of their own.
    /// </summary>
    public FireBuildingAbilityModel(DateTime start, string hash) : base(start, hash) {}
  }

  /// <summary>
  /// モンスター発生で破壊された建物
  /// </summary>
  [SubClass(BuildingAbilityType.MONSTER_BROKEN)]
  public class MonsterBrokenBuildingAbilityModel : RepairableAbilityModel {

    public MonsterBrokenBuildingAbilityModel() {}

    public MonsterBrokenBuildingAbilityModel(DateTime start, string hash) : base(start, hash) {}
  }

  /// <summary>
  /// モンスター発生で半壊された建物
  /// </summary>
  [SubClass(BuildingAbilityType.MONSTER_HALF_BROKEN)]
  public class MonsterHalfBrokenBuildingAbilityModel : RepairableAbilityModel {

    public MonsterHalfBrokenBuildingAbilityModel() {}

    public MonsterHalfBrokenBuildingAbilityModel(DateTime start, string hash) : base(start, hash) {}
  }

  /// <summary>
  /// 技能出演後に一定時間後に効果時間を持った技能に関するデータ構造
  /// </summary>
  public abstract class TimeLimitAbilitModel : BuildingAbilityModel {
    /// <summary>
    /// エフェクト
    /// </summary>
    [SerializableField("effects", "AssetBundleファイル名")]
    protected List<TranslateModel> m_effects;

    protected TimeLimitAbilitModel() {}

    protected TimeLimitAbilitModel(System.DateTime start, System.DateTime finish, string hash) : base(start, finish, hash) {}

    /// <summary>
    /// Each effect file name is wrapped in a TranslateModel, and the effects property unwraps them
    /// back to plain strings through Value.
    /// </summary>
    protected TimeLimitAbilitModel(System.DateTime start, System.DateTime finish, string hash, List<string> effectFileNames) : base (start, finish, hash) {
      m_effects = effectFileNames.Select(x => new TranslateModel(x)).ToList();
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    /// <value>The effect.</value>
    public List<string> effects {
      get {
        // A new list is built on every read, so changing the returned list does not change the
        // stored effects.
        return m_effects.Select( x=> x.Value).ToList();
      } 
    }

    /// <summary>
    /// エフェクト用リソースを取得
    /// </summary>
    /// <returns>The asset.</returns>
    public virtual AssetLocation GetEffectAsset(BuildingModel model) {
      // The default asset uses the first effect name, or null when the list is empty.
      return AssetLocation.PrefabBundle("Effects", effects.FirstOrDefault());
    }

    /// <summary>
    /// Reuses an existing ability by overwriting its hash, time window and effects in place instead
    /// of constructing a new one.
    /// </summary>
    public void UpdateStatus (string hash, System.DateTime start, System.DateTime finish, List<string> es) {
       m_hash = hash;
       m_startedAt = start;
       m_completedAt = finish;
       m_effects = es.Select(x => new TranslateModel(x)).ToList();
    }
      

    public bool available {
      get {
        var now = TimeProvider.authorizedProvider.GetTime();
        // Both bounds are exclusive: at exactly startedAt or exactly completedAt the ability is
        // not available.
        return now < this.completedAt && now > this.startedAt;
      }
    }
  }

  /// <summary>
  /// 隣接している建物からコインを回収する
  /// </summary>
  [SubClass(BuildingAbilityType.AUTO_COLLECT_OTHER)]
  public class AutoCollectOtherBuildingAbilityModel : TimeLimitAbilitModel {

    public AutoCollectOtherBuildingAbilityModel() {}

    /// <summary>
    /// These time-limited kinds add no members; only their type tag sets them apart.
    /// </summary>
    public AutoCollectOtherBuildingAbilityModel(System.DateTime start, System.DateTime finish, string hash) : base(start, finish, hash) {}
  }

  /// <summary>
  /// 周囲のフィールドから回収率アップ
  /// </summary>
  [SubClass(BuildingAbilityType.INCREASE_PRODUCT_GENERATE_ITEM)]
  public class BoostGenerateProductAbilityModel : TimeLimitAbilitModel {

    public BoostGenerateProductAbilityModel() {}
      
    public BoostGenerateProductAbilityModel(System.DateTime start, System.DateTime finish, string hash) : base(start, finish, hash) {}
  }

  /// <summary>
  /// 効果範囲内の建物の能力を減らす
  /// </summary>
  [SubClass(BuildingAbilityType.SMOG)]
  public class SmogAbilityModel : TimeLimitAbilitModel {

    public SmogAbilityModel() {}

    public SmogAbilityModel(System.DateTime start, System.DateTime finish, string hash) : base(start, finish, hash) {}

    /// <summary>
    /// エフェクト用リソースを取得
    /// </summary>
    /// <returns>The asset.</returns>
    public override AssetLocation GetEffectAsset(BuildingModel model) {
      // Index 0 is the effect for a building that belongs to the current session's user or team,
      // and index 1 is used otherwise, so a smog ability needs at least two effect names when a
      // building is seen by someone else.
      var index = model.user.IsSameUserOrTeam(Session.current.user) ? 0 : 1;
      return AssetLocation.PrefabBundle("Effects", effects[index]);
    }

  }


  /// <summary>
  /// 効果範囲内のモンスターを倒したときに必要予算が減る
  /// </summary>
  [SubClass(BuildingAbilityType.DEFENSE_AREA)]
  public class DefenceAreaAbilityModel : TimeLimitAbilitModel {

    public DefenceAreaAbilityModel() {}

    public DefenceAreaAbilityModel(System.DateTime start, System.DateTime finish, string hash) : base(start, finish, hash) {}

  }
}
