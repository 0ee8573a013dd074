/*
 * Train passive skill kinds with explicit values, from NONE at 0 through CAPACITY_COIN_PERSENT_UP
 * at 3.
 */
using UnityEngine;

namespace President.Models
{
    public enum TrainPassiveSkillType {
		NONE=0,
		DUMMY=1,
		CAPACITY_ITEM_PERSENT_UP=2,
		CAPACITY_COIN_PERSENT_UP=3,
	}
}
