/*
 * Parks the attacker 25 units above its grid cell at unit scale, facing 180 degrees, with no
 * animation and no base EnterImpl call.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class AttackerHold : AttackerState
	{
		private const float upperY = 25f;

		protected override void EnterImpl()
		{
			var targetPos = GridFacade.GridToWorld((Vector3)manager.currentGridPos);
			var upside = targetPos + Vector3.up * upperY;
			transform.position = upside;
			transform.localScale = Vector3.one;

			manager.rotation = 180;
		}
	}
}
