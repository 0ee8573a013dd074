/*
 * Reservation kinds, with NONE at 0 and COIN at 1 as the only members.
 */
using UnityEngine;

namespace President.Models
{
    public enum ReservationType {
		NONE=0,
		COIN=1,
	}
}
