/*
 * Keeps three obsolete extension methods that ignore their arguments and always return 1, so
 * callers get a neutral factor.
 */
using System;

namespace President.Models.Defs
{
	public static class BalanceDefExtensions
	{
		[ObsoleteAttribute()]
		public static float CalculateBusiness(this Buildings buildings, UserModel user)
		{
			return 1f;
		}
		[ObsoleteAttribute()]
		public static float CalculateEnvironment(this Buildings buildings, UserModel user)
		{
			return 1f;
		}
		[ObsoleteAttribute()]
		public static float CalculateBusiness(this BuildingModel building)
		{
			return 1f;
		}
	}
}
