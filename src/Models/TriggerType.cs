/*
 * Trigger kinds with explicit values 0 to 7, with NONE at 0.
 */
using UnityEngine;

namespace President.Models
{
    public enum TriggerType {
		NONE=0,
		SUPPORT=1,
		PEOPLE=2,
		ELECTRICITY=3,
		WATER=4,
		HAPPENING=5,
		SHORTAGE_ELECTRICITY=6,
		SHORTAGE_WATER=7,
	}
}
