/*
 * Range shapes CROSS (0) and RECT (1); reordering the members would change these numeric values.
 */
using UnityEngine;

namespace President.Models.Defs
{
    public enum EffectRangeType {
		CROSS,
		RECT,
	}
}
