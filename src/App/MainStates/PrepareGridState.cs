using System.Collections;
using President.Grid;
using UnityEngine;

namespace President.App.MainStates
{
	/// <summary>
	/// Between the first login and the first city setup: waits until the additively loaded "game"
	/// scene is there, activates the grid (camera, game UI, tutorial controller; GridFacade only
	/// ticks the session once activated), then sets the city up as a single login, as ReLoginState
	/// does.
	/// </summary>
	public class PrepareGridState : Base
	{
		protected override void EnterImpl()
		{
			StartCoroutine(Process());
		}

		/// <summary>
		/// Back is ignored while the city is being prepared.
		/// </summary>
		public override void OnBack()
		{
		}

		IEnumerator Process()
		{
			while (!manager.IsFinishLoadGameScene || GridFacade.Instance == null)
			{
				yield return null;
			}

			GridFacade.Instance.Activate();

			Enter<StartingState>(s => s.Setup(StartingState.LoginType.Single, false, true));
		}
	}
}
