/*
 * Shown while a promotion is in progress. The building's skin meshes are hidden, the cover effect
 * is placed, and a promote progress bar appears for owner, team or shared buildings. A coroutine
 * polls every 0.2 s and moves to WaitingForCompletePromoteState once the model is no longer to be
 * promoted or its promotion can be completed. Leaving restores the meshes, hides the bar and stops
 * the controller's coroutines.
 */
using System.Collections;

using UnityEngine;

namespace President.Grid.PromotionControllerStates
{
	public class PromotingState : EffectState
	{
		public PromotingState() : base() {}

		protected override void EnterImpl ()
		{
			manager.building.sprite.skinmeshesVisible = false;
			var promotion = model.promotion;
			PlaceAreaEffect(promotion);
			manager.StartCoroutine(Observe());

			// プログレスバー表示(強化中は見えない)
			ShowProgressBar();
		}

		private void ShowProgressBar()
		{
			var bbc = controller.GetComponent<BuildingBarController>();
			if(bbc && manager.isMineOrTeamsShared)
			{
				bbc.ShowAsPromote();
			}
		}

		private IEnumerator Observe()
		{
			while(
				model.toBePromoted &&
				model.isPromotionCompletable == false
				)
			{
				yield return new WaitForSeconds(0.2f);
			}

			// 強化完了待ち中へ移行
			Enter<WaitingForCompletePromoteState>();
		}

		protected override void LeaveImpl ()
		{
			manager.building.sprite.skinmeshesVisible = true;

			if(manager.isMineOrTeamsShared)
			{
				var bbc = controller.GetComponent<BuildingBarController>();
				if(bbc) bbc.Hide();
			}

			// This stops every coroutine on the controller, Observe included.
			manager.StopAllCoroutines();
		}
	}
}
