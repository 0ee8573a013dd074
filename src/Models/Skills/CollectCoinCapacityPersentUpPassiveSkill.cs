/*
 * Coin-capacity skill using the PercentUp parameter kind, with no members of its own.
 */
using UnityEngine;
using President.Models.Defs;


namespace President.Models.Skills
{
	[SubClass(PassiveSkillType.COLLECT_COIN_CAPACITY_PERSENT_UP),StaticSerializable]
	public class CollectCoinCapacityPersentUpPassiveSkill : CoinCapacityParamPassiveSkill<PercentUp>
	{
	}
}
