/*
 * BuildingMatcher filters buildings by an optional building definition, an optional building type
 * and a completion state, all read from serialized fields. Match on a definition checks the
 * definition and the type, and an empty reference matches anything. Match on a building model adds
 * the state check from MatchState. GetCandidates narrows a user's buildings through the user's
 * index lookups before any per-building check, and First, FirstOrDefault and GetAll apply the full
 * Match to a given sequence.
 */
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{


  /// <summary>
  /// 建物のコレクションから特定の建物を抽出するためのデータ構造です。
  /// </summary>
  [Describe("建物のコレクションから特定の建物を抽出するためのデータ構造です。")]
  public class BuildingMatcher {
    /// <summary>
    /// フィルタ対象の建物
    /// </summary>
    [Optional][SerializableField("building")]
    private Def<BuildingDef>.Ref m_targetBuilding;

    /// <summary>
    /// フィルタ対象の建物タイプ
    /// </summary>
    [Optional][SerializableField("type")]
    private Def<BuildingTypeDef>.Ref m_targetType;

    /// <summary>
    /// 完成状態
    /// フィルタ対象
    /// </summary>
    [Optional][SerializableField("state")]
    private BuildingMatcherState m_state;

    /// <summary>
    /// This flag is marked obsolete but is still read by MatchState: when it is true, only
    /// buildings flagged toBeGrown can match.
    /// </summary>
    [SerializableField("toBeGrown", "成長する予定の建物")]
    [Optional][System.Obsolete]
    private bool m_toBeGrown;

    public BuildingMatcher() {}

    /// <summary>
    /// State defaults to ANY, so a matcher built with only references accepts both complete and
    /// incomplete buildings.
    /// </summary>
    public BuildingMatcher(Def<BuildingDef>.Ref building, Def<BuildingTypeDef>.Ref type, BuildingMatcherState state = BuildingMatcherState.ANY) {
      m_targetBuilding = building;
      m_targetType = type;
      m_state = state;
    }

    public bool Match(BuildingDef building)
    {
      // With both references set, a definition must equal the target building and its type must
      // equal the target type; with both references empty, every definition matches.
      return (m_targetBuilding.IsEmpty() || m_targetBuilding.Value == building) && 
             (m_targetType.IsEmpty()     || m_targetType.Value     == building.type);
    }

    /// <summary>
    /// ユーザーの持つ建物からこのマッチャのとマッチする候補を取り出します。
    /// このメソッドは状態フィルタを適応しません。
    /// </summary>
    public IEnumerable<BuildingModel> GetCandidates(UserModel user)
    {
      // With no filters set, the user's full building collection is returned as it is.
      if (m_targetBuilding.IsEmpty() && m_targetType.IsEmpty()) {
        return user.buildings.userBuildings[user];
      }

      // この判定は機械的処理による高速化を期待します。
      var hashSet = new HashSet<BuildingModel>();
      // The two lookups are joined as a union, while Match requires both filters at once, so the
      // candidates can include buildings that Match would reject. The HashSet keeps a building
      // found by both lookups only once.
      if (!m_targetBuilding.IsEmpty()) { AddIfNotNull(hashSet, user.buildings.defIndexer.Get(m_targetBuilding.Value)); }
      if (!m_targetType.IsEmpty())     { AddIfNotNull(hashSet, user.buildings.userBuildingTypes[user].Get(m_targetType.Value)); }

      return hashSet;
    }

    private void AddIfNotNull(HashSet<BuildingModel> hashSet, IEnumerable<BuildingModel> buildings)
    {
      // A null lookup result is skipped rather than added.
      if (buildings != null)
      {
        hashSet.AddRange(buildings);
      }
    }

    /// <summary>
    /// ユーザの画面表示用の名前を表示します。
    /// </summary>
    public string GetMatchName()
    {
      return m_targetBuilding == null ? m_targetType.Value.name : m_targetBuilding.Value.name;
    }

    /// <summary>
    /// 建物の完成状態がマッチしている。
    /// </summary>
    /// <param name="building">Building.</param>
    private bool MatchState(BuildingModel building) {
      if (building == null) {
        return false;
      }
      // This check runs before the state check, so when the flag is set even an ANY matcher
      // rejects buildings not flagged toBeGrown.
      if (!building.toBeGrown && m_toBeGrown) {
        return false;
      }
      if (m_state == BuildingMatcherState.ANY) {
        return true;
      }
      // For example, a COMPLETED matcher accepts a completed building, while an INCOMPLETED
      // matcher falls through to false for that same building.
      if (building.completed && m_state == BuildingMatcherState.COMPLETED) {
        return true;
      }
      if (!building.completed && m_state == BuildingMatcherState.INCOMPLETED) {
        return true;
      }
      return false;
    }

		/// <summary>
		/// 特定の建物にマッチするか。
		/// </summary>
		public bool Match(BuildingModel building) {
			if (building == null) {
				return false;
			}
	    // The definition and type filters are checked before the state.
	    return this.Match(building.def) && this.MatchState(building);
    }

    /// <summary>
    /// 建物リストの中から、現在のマッチャに最初にマッチする建物を返します。
    /// </summary>
    public BuildingModel First(IEnumerable<BuildingModel> buildings) {
      // Throws when no building matches, as LINQ First does; FirstOrDefault returns null instead.
      return buildings.First(x => this.Match(x));
    }

    /// <summary>
    /// First関数とほぼ同じ。
    /// 特定の建物に出会わなかった場合、nullを返します。
    /// </summary>
    public BuildingModel FirstOrDefault(IEnumerable<BuildingModel> buildings) {
      return buildings.FirstOrDefault(x => this.Match(x));
    }


    /// <summary>
    /// 建物リストの中から、現在のマッチャにマッチする建物の全てを取り出します。
    /// </summary>
    public IEnumerable<BuildingModel> GetAll(IEnumerable<BuildingModel> buildings) {
		  // The filter is deferred, so Match runs again each time the result is enumerated.
		  return buildings.Where(x => this.Match(x));
    }
  }
}
