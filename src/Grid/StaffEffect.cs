/*
 * Grid mode that uses normal layers and enables only the third and fourth grid input flags.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class StaffEffect : GridManipulator
	{
		protected override void SetupInputMode ()
		{
			SingletonBehaviour<LayerManager>.Instance.NormalMode ();
			gridInput.SetMode (false, false, true, true, false);
		}
	}
}
