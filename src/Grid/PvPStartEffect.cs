/*
 * Grid mode with empty input setup and initialization that leaves through the base implementation.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class PvPStartEffect : GridManipulator
	{
		protected override void SetupInputMode ()
		{
		}

		public void Initialize ()
		{
		}

		protected override void LeaveImpl ()
		{
			base.LeaveImpl ();
		}

	}
}
