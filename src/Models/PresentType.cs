/*
 * Present kinds NONE 0 through STAFF 6, the same names and values as the first seven RewardType
 * members.
 */
using UnityEngine;

namespace President.Models
{
    public enum PresentType {
		NONE=0,
		BUILDING=1,
		ITEM=2,
		COIN=3,
		GOLD=4,
		POINT=5,
		STAFF=6,
	}
}
