/*
 * An attacker state with no behaviour of its own beyond AttackerState.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class AttackerFindTarget : AttackerState
	{
	}
}
