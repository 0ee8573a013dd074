/*
 * Compares team membership through teamId. A match also needs a valid id, so two members that both
 * hold TeamModel.InvalidTeamId are never on the same team. When both arguments are null,
 * IsSameTeam returns true.
 */
namespace President.Models {
  public static class IHasTeamIdExtensions {
    /// <summary>
    /// 引数が自分が所属しているチームかどうかを判定する
    /// </summary>
    public static bool IsMyTeam(this IHasTeamId self, int otherTeamId) {
      return self.teamId == otherTeamId && self.HasValidTeam();
    }

    /// <summary>
    /// 自分と引数が、同一のチームか判定する（どちらかが nullであれば、false）
    /// </summary>
    public static bool IsSameTeam(this IHasTeamId self, IHasTeamId other) {
      if (self == null) {
        return other == null;
      } else if (other == null) {
        return false;
      }
      return self.teamId == other.teamId && self.HasValidTeam();
    }

    /// <summary>
    /// TeamFlagが有効なチームに入っているか
    /// </summary>
    public static bool HasValidTeam(this IHasTeamId self) {
      return self != null && self.teamId != TeamModel.InvalidTeamId;
    }


    /// <summary>
    /// self.teamModel を使わないように
    /// </summary>
    public static TeamModel GetTeam(this IHasTeamId self) {
      // Looks the team up in the current session's team collection.
      return Session.current.teams.Get(self);
    }

    public static int GetTeamId(this IHasTeamId self) {
      return self.teamId;
    }
  }
}
