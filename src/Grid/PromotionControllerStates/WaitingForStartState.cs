/*
 * Base state for a building whose level-up or rank-up can be started; it shows the matching button
 * and polls the cost. Dispatch first tries to enter promotion. If the subclass no longer waits, it
 * drops to WaitingState; otherwise it refreshes the button and restarts the resource poll. Every 3
 * seconds WaitResource asks CheckResource and calls Backward once that check fails.
 */
using System.Collections;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Grid.PromotionControllerStates
{
	public abstract class WaitingForStartState : Base
	{
		IArea m_area;
		protected UserModel m_user;
		BooleanTrigger m_buttonTrigger;

		protected abstract bool IsWaiting();
		protected abstract bool CheckResource();
		protected abstract void Backward();

        public override void Dispatch(BuildingModel.EventType type)
        {
            if (TryEnterPromoting())
            {
                controller.building.GetComponent<BuildingAnimationPlayer>().Play("Promotion1");
                return;
            }

            if (!IsWaiting())
            {
                Enter<WaitingState>();
                return;
            }

			TryToggle();
			// Stopping the current wait before starting another leaves just one WaitResource loop
			// per controller.
			controller.StopWait();
			controller.StartWait(WaitResource());
		}

		void TryToggle()
		{
			// The button is shown only while the building is not being targeted.
			m_buttonTrigger.Set(!model.IsTargeting());
		}

		void ToggleButton(bool show)
		{
			if (show)
			{
				// The concrete subclass chooses the button: promote states get the rank-up button
				// and all others get the level-up button.
				if (this is WaitingForStartPromoteState)
				{
					manager.ShowRankupButton(StartPromote);
				}
				else
				{
					manager.ShowLevelupButton(StartPromote);
				}
			}
			else
			{
				if (this is WaitingForStartPromoteState)
				{
					manager.HideRankupButton();
				}
				else
				{
					manager.HideLevelupButton();
				}
			}
		}

		void StartPromote()
		{
			GridInput.Instance.SelectBuilding(controller.building);
		}

		void HandleFail()
		{
			Enter<WaitingState>();
		}

        protected override void EnterImpl()
        {
			m_buttonTrigger = new BooleanTrigger(ToggleButton, false);
			TryToggle();

            m_user = model.user.GetValue(Session.current);
        }

        protected override void LeaveImpl()
        {
            m_buttonTrigger.Set(false);
			controller.StopWait();
		}

		public IEnumerator WaitResource()
		{
			while (CheckResource())
			{
				yield return new WaitForSeconds(3);
			}

			Backward();
		}
	}
}
