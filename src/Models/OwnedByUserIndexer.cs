/*
 * Keeps indexes of buildings as they are added and removed. AbilitiedBuildingIndexer and
 * ActiveSkillBuildingIndexer pass a filter to UserBuildingIndexer. BuildingCounter counts matching
 * buildings per def id, and BuildingDefIndexer groups buildings into lists by def id. Each Remove
 * must match an earlier Add of the same building. Dispose sets the dictionaries to null, so an
 * indexer cannot be used after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
  public class AbilitiedBuildingIndexer : UserBuildingIndexer
  {
    public AbilitiedBuildingIndexer()
      : base(Cond) {
    }

    static bool Cond(BuildingModel building) {
      return building.HasAbility();
    }

    /// <summary>
    /// Flattens the abilities of this user's indexed buildings, treating a null ability list as
    /// empty. A building indexed only for its active skill adds nothing here.
    /// </summary>
    public IEnumerable<BuildingAbilityModel> GetAvailableAbilities(UserModel user) {
      return this[user].SelectMany(x => x.abilities ?? Enumerable.Empty<BuildingAbilityModel>());
    }
  }

  static internal class AbilitiesExtensions {
    public static bool HasAbility(this BuildingModel building) {
      // A building has an ability if it has an active skill or a non-empty ability list.
      return building.activeSkill != null || (building.abilities != null && building.abilities.Any());
    }
  }

  /// <summary>
  /// アクティブスキルを持つ建物
  /// </summary>
  public class ActiveSkillBuildingIndexer : UserBuildingIndexer
  {
    public ActiveSkillBuildingIndexer()
      : base(Cond) { }

    private static bool Cond(BuildingModel building) {
      return building.HasActiveSkill();
    }
  }

  /// <summary>
  /// 道路につながってるかのチェック用インデックス
  /// </summary>
  public class BesideRoadIndexer : IUserBuildingIndexer
  {
    public BesideRoadIndexer() {
    }

    public void Dispose() {
    }

    public void Add(BuildingModel building) {
    }

    public void Remove(BuildingModel building) {
    }
  }

  public class BuildingCounter : IUserBuildingIndexer
  {
    Dictionary<int, int> m_dic = new Dictionary<int, int>();
    Func<BuildingModel, bool> m_condition;

    public BuildingCounter()
      : this(x => true) {
    }

    public BuildingCounter(Func<BuildingModel, bool> condition) {
      m_condition = condition;
    }

    public void Dispose() {
      m_dic.Clear();
      m_dic = null;
      m_condition = null;
    }

    /// <summary>
    /// Counts per def id, starting from 0 when the id is missing: two matching adds of def 7 leave
    /// 7 mapped to 2.
    /// </summary>
    public void Add(BuildingModel building) {
      if (m_condition(building)) {
        int lastCount = 0;
        m_dic.TryGetValue(building.def.id, out lastCount);
        m_dic[building.def.id] = lastCount + 1;
      }
    }

    public int Count(BuildingDef def) {
      int count = 0;
      m_dic.TryGetValue(def.id, out count);
      return count;
    }

    /// <summary>
    /// Decrements the count and deletes the key at zero, so GetUnique lists only defs still
    /// present. The condition has to give the same answer as it did at Add, otherwise the count
    /// drifts. Removing an id that was never counted throws KeyNotFoundException.
    /// </summary>
    public void Remove(BuildingModel building) {
      if (m_condition(building)) {
        int id = building.def.id;
        int count = m_dic[id];
        if (count > 1) {
          m_dic[id] = count - 1;
        } else {
          m_dic.Remove(id);
        }
      }
    }

    /// <summary>
    /// Yields defs lazily from the live key set, so changing the counter during enumeration throws.
    /// </summary>
    public IEnumerable<BuildingDef> GetUnique() {
      foreach (var key in m_dic.Keys) {
        yield return Def<BuildingDef>.Get(key);
      }
    }
  }

  public class BuildingDefIndexer : IUserBuildingIndexer
  {
    private Dictionary<int, List<BuildingModel>> m_dic = new Dictionary<int, List<BuildingModel>>();

    public BuildingDefIndexer() {
    }

    private static readonly List<BuildingModel> empty = new List<BuildingModel>();
    public void Dispose() {
      m_dic.Clear();
      m_dic = null;
    }

    /// <summary>
    /// A def with no buildings gets the one static empty list, which is shared by every such call.
    /// </summary>
    public List<BuildingModel> Get(BuildingDef def) {
      List<BuildingModel> list = null;
      if (!m_dic.TryGetValue(def.id, out list)) {
        return empty;
      }
      return list;
    }

    public void Add(BuildingModel building) {
      List<BuildingModel> list = null;
      if (!m_dic.TryGetValue(building.def.id, out list)) {
        list = new List<BuildingModel>();
        m_dic[building.def.id] = list;
      }
      list.Add(building);
    }

    /// <summary>
    /// Removing the last building of a def leaves an empty list in the dictionary. A def id that
    /// was never added throws KeyNotFoundException.
    /// </summary>
    public void Remove(BuildingModel building) {
      List<BuildingModel> list = m_dic[building.def.id];
      list.Remove(building);
    }
  }
}
