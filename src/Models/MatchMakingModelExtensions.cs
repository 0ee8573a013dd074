/*
 * Extension methods that answer match-format and team-fill questions about a MatchMakingModel.
 * Each format check returns false for a null model and otherwise forwards to the same check on its
 * tournament. The team checks count the non-null entries of users against a team size of half of
 * tournament.maxPlayers, or 3 in a 1on3 match. The first team is taken to be the first teamCount
 * slots of users.
 */
namespace President.Models
{
    using System.Linq;

    public static class MatchMakingModelExtensions
    {
        public static bool Is3on3(this MatchMakingModel model)
        {
            if (model == null) return false;
            return model.tournament.Is3on3();
        }

        public static bool Is1on3(this MatchMakingModel model)
        {
            if (model == null) return false;
            return model.tournament.Is1on3();
        }

        public static bool Is2on2(this MatchMakingModel model)
        {
            if (model == null) return false;
            return model.tournament.Is2on2();
        }

        public static bool Is1on1(this MatchMakingModel model)
        {
            if (model == null) return false;
            return model.tournament.Is1on1();
        }

        public static bool IsFriendMatch(this MatchMakingModel model)
        {
            if (model == null) return false;
            return model.tournament.IsFriendMatch();
        }

        public static bool IsCompleteFriendTeam(this MatchMakingModel model)
        {
            if (model == null) return false;
            // The team size is half the player cap, so maxPlayers 6 gives 3. Integer division
            // drops any remainder, so 5 gives 2.
            var teamCount = model.tournament.maxPlayers / 2;
            if (model.Is1on3())
            {
                teamCount = 3;
            }
            // Only non-null slots count, so empty seats in users don't make a team look complete.
            return model.users.NotNull().Count() >= teamCount;
        }

        public static bool IsCompleteBothTeam(this MatchMakingModel model)
        {
            if (model == null) return false;
            // Outside friend matches the opposing side isn't counted here, so both teams are
            // reported complete.
            if (!model.tournament.IsFriendMatch()) return true;
            return model.users.NotNull().Count() == model.tournament.maxPlayers;
        }

        public static bool IsCurrentUserInFirstTeam(this MatchMakingModel model)
        {
            var teamCount = model.tournament.maxPlayers / 2;
            if (model.Is1on3())
            {
                teamCount = 3;
            }
            // While the first team is still short of members, the current user is treated as
            // belonging to it. Once it is full, membership is decided by the first teamCount
            // slots, and null slots inside that window simply don't match.
            if (model.users.NotNull().Count() < teamCount) return true;
            var result = model.users.Take(teamCount).Any(u => u != null && u.id == Session.current.user.id);
            return result;
        }
    }
}
