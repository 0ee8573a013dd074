/*
 * Waits for the player to finish a promotion while the cover effect stays in place. A
 * BooleanTrigger drives the complete button, and Dispatch shows it only while the model is not
 * targeting. A tap sends PromoteComplete for the session user and falls back to WaitingState if
 * that action fails. Once the model is no longer to be promoted, Dispatch enters WaitingState and
 * plays the Promotion2 animation.
 */
using UnityEngine;
using President.Models;

namespace President.Grid.PromotionControllerStates
{
	public class WaitingForCompletePromoteState : EffectState
	{
		PrefabHolder<GameObject> m_buttonInstance;
		BooleanTrigger m_buttonTrigger;

		public WaitingForCompletePromoteState() : base() { }

		protected override void EnterImpl()
		{
			m_buttonTrigger = new BooleanTrigger(ToggleButton, false);

			manager.building.sprite.skinmeshesVisible = false;

			var promotion = model.promotion;
			if (promotion != null)
			{
				PlaceAreaEffect(promotion);
			}

			m_buttonTrigger.Set(true);
		}

		protected override void LeaveImpl()
		{
			manager.building.sprite.skinmeshesVisible = true;

			m_buttonTrigger.Set(false);
		}

		public override void Dispatch(BuildingModel.EventType type)
		{
			// UpdateBuildingが呼ばれたらボタン表示を更新するように。
			m_buttonTrigger.Set(!model.IsTargeting());
			// TryEnterWaiting succeeds once model.toBePromoted is false, and only then does the
			// completion animation play.
			if(TryEnterWaiting())
			{
				// 完了アニメ再生
				controller.building.GetComponent<BuildingAnimationPlayer>().Play("Promotion2");
			}
		}

		private void ToggleButton(bool show)
		{
			// 強化完了ボタンの表示切り替え
			if (show)
			{
				controller.ShowButton(CompletePromote);
			}
			else
			{
				controller.HideButton();
			}
		}

		private void CompletePromote()
		{
			// The button is hidden before the request is sent, so it is gone while the response is
			// pending.
			controller.HideButton();

			// ボタンは非表示にしたいけど、動き始めたレスポンスが遅い為、ここで強化完了処理
			ScheduleOnFail(
				Session.current.user.PromoteComplete(model),
				HandleFail
			);
		}

		private void HandleFail()
		{
			Enter<WaitingState>();
		}
	}
}
