/*
 * Builds a coin-collection action for the area ability and returns the result of running it
 * through UserActionExecutions.Execute.
 */
namespace President.Models
{
    using UnityEngine;

    using Grid;


    static class CollectMerchantCoinActionExtensions
    {
        public static CollectMerchantCoinAction CollectMerchantCoin(this IHasUserExecutor user, AreaAbilityModel ability)
        {
            var action = new CollectMerchantCoinAction(ability);
            return UserActionExecutions.Execute(user, action);
        }
    }
}
