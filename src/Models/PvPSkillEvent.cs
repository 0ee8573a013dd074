/*
 * LOSING is pinned to 0, so COIN, BOMB and CHANGE_OWNER follow as 1, 2 and 3.
 */
using UnityEngine;

namespace President.Models
{
    public enum PvPSkillEvent {
		LOSING=0,
		COIN,
		BOMB,
		CHANGE_OWNER,
	}
}
