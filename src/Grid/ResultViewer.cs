/*
 * Result display mode that switches layers to message mode and enables only the third and fourth
 * grid input flags.
 */
using UnityEngine;
using President.Models;

namespace President.Grid
{
	public class ResultViewer : GridManipulator
	{
		protected override void SetupInputMode ()
		{
			SingletonBehaviour<LayerManager>.Instance.MessageMode ();
			gridInput.SetMode (false, false, true, true, false);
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
