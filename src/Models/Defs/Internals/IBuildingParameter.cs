/*
 * Read-only contract for a building's numbers: shape, cost and coin, electricity and water needs
 * and output, build and increase times, people, buyout coin, price, rates and time, level and
 * level-up price.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models.Defs.Internals
{
	public interface IBuildingParameter: IHasBuildingDef
    {
        BuildingDef building { get; }
        Vector2 shape { get; }
        int cost { get; }
        int coin { get; }
        List<Reward> convertItems { get; }
        int buyoutCoin { get; }
        PriceModel buyoutPrice { get; }
        int needElectricity { get; }
        int needWater { get; }
        int electricity { get; }
        int water { get; }
        ScalableTimeSpan needTime { get; }

        Vector2 effectRange { get; }
        int peopleCapacity { get; }
        int people { get; }
        ScalableTimeSpan increaseTime { get; }
        double increaseCoin { get; }

        BuyoutRateDef buyoutRates { get; }
        ScalableTimeSpan buyoutTime { get; }

        /// <summary>
        /// IBuildingBaseParameter declares the same get-only int productItemNum, so a class
        /// implementing both interfaces can satisfy both with one property.
        /// </summary>
        int productItemNum { get; }

		int level { get; }
		PriceModel levelUpPrice { get; }
	}
}
