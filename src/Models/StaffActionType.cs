/*
 * Staff action kinds, with BUILDING at 0 and ATTACH at 1.
 */
using UnityEngine;

namespace President.Models
{
    public enum StaffActionType {
		BUILDING=0,
		ATTACH=1,
	}
}
