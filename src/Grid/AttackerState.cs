/*
 * Empty base that ties the attacker states above to State<Attacker>.
 */
using UnityEngine;

namespace President.Grid
{
	public class AttackerState : State<Attacker>
	{
	}
}
