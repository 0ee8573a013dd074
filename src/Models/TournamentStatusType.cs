/*
 * Unassigned members follow the one before them, so NUMBER_MATCHING is 3 and END is 4, which keeps
 * REWARD's explicit 5 consistent.
 */
using UnityEngine;

namespace President.Models
{
    public enum TournamentStatusType {
		NONE=0,
		PLAYING=1,
		MATCHING=2,
	    NUMBER_MATCHING ,
		END,
		REWARD =5,
	}
}
