
/*
 * Keeps the store definitions a user can buy: the team level must reach the required level, and
 * the user must afford the price computed for that user.
 */
namespace President.Models.Defs
{

    public static class StoreDefExtensions
    {
        public static System.Collections.Generic.IEnumerable<T> Buyables<T>(this System.Collections.Generic.IEnumerable<T> source, UserModel user) where T : StoreDef<T>
        {
            // Lazy, so each check runs when the result is enumerated.
            return System.Linq.Enumerable.Where(source, (T x) => IsStoreBuyable(x, user));
        }

        public static bool IsStoreBuyable<T>(this T x, UserModel user) where T : StoreDef<T>
        {
            return x.requiredLevel.value <= user.GetTeam().level.ToLevel().value && IHasMoneyExtension.IsPayable(user, x.GetPrice(user));
        }
    }
}
