/*
 * Notification kinds with explicit values, from NONE at 0 through HAPPENING at 3.
 */
using UnityEngine;

namespace President.Models
{
    public enum InAppNotificationType {
		NONE=0,
		LOGIN=1,
		VISIT=2,
		HAPPENING=3,
    }
}
