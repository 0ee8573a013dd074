/*
 * Builds a land-extension action paid in coins and runs it for the user.
 */
using UnityEngine;

namespace President.Models
{
  internal static class ExtendLandByCoinActionExtensions
  {
    public static ExtendLandByCoinAction ExtendByCoin(this UserModel user, RectArea pastRange, RectArea range, PriceModel price)
    {
      // Only the price's coin value goes into the action, cast to long.
      var action = new ExtendLandByCoinAction(pastRange, range, (long)price.coin);
      return UserActionExecutions.Execute(user, action);
    }
  }
}
