/*
 * Payment outcomes are fixed sentinel instances that are compared by reference.
 */
namespace President.Models
{
	public class PayableResult
	{
        public static readonly PayableResult Succeeded = new PayableResult();
        public static readonly PayableResult InsufficientCoin = new PayableResult();
        public static readonly PayableResult InsufficientGold = new PayableResult();
        public static readonly PayableResult InsufficientBattlePoint = new PayableResult();
        public static readonly PayableResult InsufficientItem = new PayableResult();
        public static readonly PayableResult CannotFillItemByGold = new PayableResult();

		/// <summary>
		/// Only Succeeded converts to true; every failure sentinel, or any other instance, converts
		/// to false.
		/// </summary>
		public static implicit operator bool(PayableResult result)
		{
			return result == Succeeded;
		}
	}
}
