/*
 * Snapshot of a user's coin, gold and battle points; subtracting two snapshots gives the change in
 * each resource.
 */
namespace President.Models
{
    public class UserResources
    {
        public long coin;
        public int gold;
        public long battlePoint;

        public UserResources()
        {
        }

        public UserResources(UserModel context)
        {
            coin = context.coin;
            gold = context.gold;
            battlePoint = context.battlePoint;
        }

        public static UserResources operator -(UserResources lhs, UserResources rhs)
        {
            UserResources result = new UserResources();
            // Example: after (1200, 5, 30) minus before (1000, 7, 30) gives (200, -2, 0).
            result.coin = lhs.coin - rhs.coin;
            result.gold = lhs.gold - rhs.gold;
            result.battlePoint = lhs.battlePoint - rhs.battlePoint;
            return result;
        }
    }
}
