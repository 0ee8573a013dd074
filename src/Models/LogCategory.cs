/*
 * Holds two enums, log categories 0 to 5 and log icons 0 to 5, each with NONE at 0.
 */
using UnityEngine;

namespace President.Models
{
    public enum LogCategory {
		NONE=0,
		FRIEND=1,
		PANIC=2,
		NEWS=3,
		EVENT=4,
		MATCHING=5,
	}
    public enum LogIcon {
		NONE=0,
		CAT=1,
		GOLDMINE=2,
		CRIME=3,
		FIRE=4,
		PLAGUE=5,
	}
}
