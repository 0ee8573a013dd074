/*
 * Template for states that wait on resources. Each Dispatch first checks for an active promotion,
 * and drops back to WaitingState if IsWaiting fails. Otherwise it restarts a coroutine that checks
 * CheckResource every 3 seconds and calls Foward once the check passes.
 */
using UnityEngine;
using System.Collections;
using President.Models;
using President.App;

namespace President.Grid.PromotionControllerStates
{
	public abstract class WaitingForResourceState : Base
	{
		/// <summary >
		/// 待つかどうか
		/// </summary >
		protected abstract bool IsWaiting ();

		/// <summary >
		/// チェックするもの
		/// </summary >
		protected abstract bool CheckResource ();

		/// <summary >
		/// リソが条件を満たしたら進む状態
		/// </summary >
		protected abstract void Foward ();

		protected UserModel m_user;

		protected WaitingForResourceState () : base () { }
		
		public override void Dispatch (BuildingModel.EventType type)
		{
			if (TryEnterPromoting ()) {
				// 強化中アニメ再生
				controller.building.GetComponent<BuildingAnimationPlayer>().Play("Promotion1");
				return;
			}

			if (!IsWaiting ()) {
				Enter<WaitingState> ();
				return;
			}
			
			// Stopping first leaves at most one polling coroutine after each dispatch; it also
			// stops any other coroutine on the controller.
			controller.StopWait ();
			controller.StartWait (WaitResource());
		}

		protected override void EnterImpl ()
		{
			// m_user is resolved on entry and may be null, which both CheckResource overrides
			// handle.
			m_user = model.user.GetValue(Session.current);
		}

		protected override void LeaveImpl ()
		{
			controller.StopWait ();
		}
		
		public IEnumerator WaitResource ()
		{
			while (!CheckResource ()) {
				yield return new WaitForSeconds (3);
			}

			Foward ();
		}
	}
}
