/*
 * Coin-capacity skill using the ValueDown parameter kind, with no members of its own.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.COLLECT_COIN_CAPACITY_DOWN),StaticSerializable]
	public class CollectCoinCapacityDownPassiveSkill : CoinCapacityParamPassiveSkill<ValueDown>
	{
	}
}
