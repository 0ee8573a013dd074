/*
 * Gives the outcome of a buy check as shared instances. FromPayableResult maps a payment result
 * onto one of them, callers test it as a bool through the implicit conversion, and GetMsg fetches
 * the localized text for its key.
 */
namespace President.Models
{
    public class CheckBuyableResult
    {
        public static readonly CheckBuyableResult Succeeded = new CheckBuyableResult(true, Message.Common_msg.BUILD_ERROR_FAILED_BY_COIN);
        public static readonly CheckBuyableResult FailedByCoin = new CheckBuyableResult(false, Message.Common_msg.BUILD_ERROR_FAILED_BY_COIN);
        public static readonly CheckBuyableResult FailedByGold = new CheckBuyableResult(false, Message.Common_msg.BUILD_ERROR_FAILED_BY_CASH);
        public static readonly CheckBuyableResult FailedByLimit = new CheckBuyableResult(false, Message.Common_msg.BUILD_ERROR_FAILED_BY_BUYABLE_LIMIT);

        Message.Common_msg localizeKey { get; set; }
        public bool succeeded { get; private set; }

        /// <summary>
        /// The constructor is private, so only the four static instances exist.
        /// </summary>
        private CheckBuyableResult(bool succeeded, Message.Common_msg key)
        {
            this.succeeded = succeeded;
            this.localizeKey = key;
        }

        public static CheckBuyableResult FromPayableResult(PayableResult payable)
        {
            if (payable == PayableResult.Succeeded)
            {
                return Succeeded;
            }
            if (payable == PayableResult.InsufficientCoin)
            {
                return FailedByCoin;
            }
            if (payable == PayableResult.InsufficientGold)
            {
                return FailedByGold;
            }

            // Any PayableResult other than the three handled above ends here, and this mapping
            // never produces FailedByLimit.
            throw new System.InvalidOperationException();
        }

        public string GetMsg()
        {
            return GameString.GetString(localizeKey);
        }

        /// <summary>
        /// Lets callers write if (result); a null result throws NullReferenceException.
        /// </summary>
        public static implicit operator bool(CheckBuyableResult result)
        {
            return result.succeeded;
        }
    }
}
