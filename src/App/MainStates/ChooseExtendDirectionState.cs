/*
 * Base state for choosing one of four extend directions. Subclasses supply the range, the allowed
 * directions, and what Extend and Cancel do. EnterImpl caches the range and locks the UI. It then
 * shows either an error alert, when no direction is allowed, or a selection panel wired to the
 * allowed directions. LeaveImpl hides the panel and unlocks the UI.
 */
using UnityEngine;


using President.Models;
using President.Grid;
using President.Views;


namespace President.App.MainStates {
	public abstract class ChooseExtendDirectionState : PlayingState {

		protected PanelExtendDirectionSelect panel;

		public long cost;
		bool m_forbidden;
		RectArea m_storedRange;

		protected abstract RectArea GetRangeImpl();
		protected abstract void Cancel ();
		protected abstract void Extend (Direction dir);
		protected abstract bool IsPossibleToExtend(Direction dir);

		protected override void EnterImpl () {
			m_storedRange = GetRangeImpl();
			GameUI.Instance.Lock ();
			SingletonBehaviour<GridInput>.Instance.SetMode (false, false, true, true, false);
			if (!IsPossibleToExtend (Direction.UL) &&
				!IsPossibleToExtend (Direction.UR) &&
				!IsPossibleToExtend (Direction.BL) &&
				!IsPossibleToExtend (Direction.BR)) {
				// Marks the alert case so that Update does not call Cancel for the missing panel.
				// The alert's callback cancels instead.
				m_forbidden = true;
				panels.Manage (gameUI.ShowAlertDialog (GameString.GetString (Message.Common_msg.PVP_TEAM_EXTEND_ERROR), () => {
					Cancel();
				}));
			} else {
				panel = GameUI.Instance.ShowExtendDirectionSelect ();
				// Both arrays follow the order UL, UR, BL, BR, and a disallowed direction gets a
				// null action.
				panel.Setup (
					GetRange (),
					new System.Action[] {
						IsPossibleToExtend (Direction.UL) ? () => Extend (Direction.UL) : (System.Action)null,
						IsPossibleToExtend (Direction.UR) ? () => Extend (Direction.UR) : (System.Action)null,
						IsPossibleToExtend (Direction.BL) ? () => Extend (Direction.BL) : (System.Action)null,
						IsPossibleToExtend (Direction.BR) ? () => Extend (Direction.BR) : (System.Action)null
					},
					new string[] {
						GetUnlockText (Direction.UL),
						GetUnlockText (Direction.UR),
						GetUnlockText (Direction.BL),
						GetUnlockText (Direction.BR)
					}
				);
			}
		}

		protected override void LeaveImpl () {
			if (panel != null) {
				panel.Hide ();
				panel = null;
			}
			GameUI.Instance.Unlock ();
		}

		//パネルを閉じるためのコールバック.
		protected override void Update()
		{
			base.Update ();
			if(m_forbidden)
			{
				return;
			}
			// Outside the alert case, a null panel ends the state through Cancel.
			if (panel == null) {
				Cancel ();
			}
		}

		protected RectArea GetRange () {
			return m_storedRange;
		}

		protected virtual string GetUnlockText (Direction dir) {
			return null;
		}
	}

}
