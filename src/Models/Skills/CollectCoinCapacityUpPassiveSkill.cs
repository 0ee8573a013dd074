/*
 * Coin-capacity skill using the ValueUp parameter kind, with no members of its own.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.COLLECT_COIN_CAPACITY_UP),StaticSerializable]
	public class CollectCoinCapacityUpPassiveSkill : CoinCapacityParamPassiveSkill<ValueUp>
	{
	}
}
