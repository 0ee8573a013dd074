/*
 * Single-player rules for growing the current user's area one step in a diagonal direction, used
 * by the base direction chooser. A direction is possible only if the grown range still fits inside
 * the area definition's max size. It is refused with an alert while a target-user condition for
 * the next edge is unmet. Extending asks for confirmation against battle points, then applies the
 * grown range and returns to InGameState.
 */
using System;
using System.Linq;
using President.Models;
using President.Grid;
using Message;
using President.App.MainStates;
using President.Models.Actions;
using President.Views;

namespace President.App.MainStates
{
	public class SingleChooseExtendDirectionState : ChooseExtendDirectionState
	{
		public SingleChooseExtendDirectionState() : base()
		{
		}

		protected override RectArea GetRangeImpl()
		{
			return SingletonBehaviour<GridFacade>.Instance.currentUser.area.range;
		}

		protected override bool IsPossibleToExtend(Direction dir)
		{
			var maxSize = currentUser.area.def.maxSize;
			// The area grows by 1 toward dir, and the result must still be contained in maxSize.
			return maxSize.Contains(currentUser.area.range.GetExpandedArea(dir, 1));
		}
		
		protected override string GetUnlockText(Direction dir)
		{
			var range = currentUser.area.range;
			// Only one coordinate is set for each direction, and the other stays -1. For example,
			// a range with y = 4 and UL gives nextMaxY = 3 and nextMaxX = -1.
			int nextMaxX = -1, nextMaxY = -1;
			switch (dir) {
			case Direction.UL:
				nextMaxY = range.y - 1;
				break;
			case Direction.UR:
				nextMaxX = range.maxX + 1;
				break;
			case Direction.BL:
				nextMaxX = range.x - 1;
				break;
			case Direction.BR:
				nextMaxY = range.maxY + 1;
				break;
			}
			var targetCond = currentUser.area.def.GetExtendConditions(nextMaxX, nextMaxY)
				.OfType<TargetUserCondtion>()
				.FirstOrDefault(cond => !cond.IsValidWithoutProgress(currentUser));
			// Null means no unmet target-user condition, so Extend may proceed.
			if (targetCond == null) return null;
			return targetCond.GetDesc();
		}

		protected override void Cancel()
		{
			SingletonBehaviour<GridFacade>.Instance.StartNormal();
			Enter<InGameState>();
		}

		protected override void Extend(Direction dir)
		{
			var reason = GetUnlockText(dir);
			if (reason != null) {
				var message = GameString.GetString(Common_msg.BUILD_ERROR_FAILED_BY_POPULATION);
				AlertLog.I.AddMessage(string.Format(message, reason));
				return;
			}

			panel.InvisibleMenu();
			panel.Lock();
			// The cost is shown as goldCost, with battle points as the current balance.
			SingletonBehaviour<PanelManager>.Instance.Show<ConfirmGoldPanel>("ConfirmBPPanel", p => {
				p.message = GameString.GetString(Common_msg.CONFIRM_CONSUME_BP);
                p.goldCost = cost;
                p.currentGold = currentUser.battlePoint;
                p.OnOk += () => {
					panel.PlayHideArrow();

					var r = currentUser.area.range.GetExpandedArea(dir, 1);
					facade.Extend(r);

					Enter<InGameState>();
				};
				p.OnCancel += () => {
				};
				// The menu is restored and the panel unlocked when the confirm hides, whether
				// after OK or cancel.
				p.PanelHided += () => {
					panel.Unlock();
					panel.VisibleMenu();
				};
			});
		}
	}
}
