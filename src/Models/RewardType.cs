/*
 * Reward kinds 0 to 7: the PresentType members and values, plus PICTURE at 7.
 */
using UnityEngine;

namespace President.Models
{
    public enum RewardType {
		NONE=0,
		BUILDING=1,
		ITEM=2,
		COIN=3,
		GOLD=4,
		POINT=5,
		STAFF=6,
		PICTURE=7,
	}
}
