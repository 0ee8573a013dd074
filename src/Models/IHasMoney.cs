/*
 * Exposes a holder's coin, gold, battle points and items; only coin and battlePoint are settable.
 */
namespace President.Models
{
    public interface IHasMoney
    {
        long coin { get; set; }
        int gold { get; }
        long battlePoint { get; set; }
        Items items { get; }
    }
}
