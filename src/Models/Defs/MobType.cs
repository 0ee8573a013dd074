/*
 * Mob kinds with explicit values 0 to 9, so their numbers stay fixed even if the members are
 * reordered.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum MobType {
		HUMAN=0,
		CAR=1,
		CIRCLE=2,
		MISSION=3,
		MANHOLE=4,
		GARBAGE=5,
		ANIMAL=6,
		FISH=7,
		SHIP=8,
		UFO=9,
	}
}
