/*
 * Transmitting results NONE 0, EXIST 1, TRANSMITTING 2 and DUMMY 3.
 */
using UnityEngine;

namespace President.Models
{
    public enum TransmittingResult {
		NONE=0,
		EXIST=1,
		TRANSMITTING=2,
		DUMMY=3,
	}
}
