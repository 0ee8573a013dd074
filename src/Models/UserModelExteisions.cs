/*
 * Compares user identity: two null users match, a single null does not, and otherwise the ids are
 * compared. IsSameUserOrTeam also accepts a shared valid team through IsSameTeam.
 */
namespace President.Models
{
  public static class UserModelExteisions
  {
    public static bool IsSameUser(this IHasUserId self, IHasUserId other) {
      if (self == null) {
        return other == null;
      } else if (other == null) {
        return false;
      }
      return self.id == other.id;
    }

    /// <summary>
    /// ユーザか、チームが同じであれば true
    /// </summary>
    public static bool IsSameUserOrTeam<T1, T2>(this T1 self, T2 other)
      where T1 : IHasTeamId, IHasUserId
      where T2 : IHasTeamId, IHasUserId {
      return self.IsSameUser(other) || self.IsSameTeam(other);
    }
  }
}
