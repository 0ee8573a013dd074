/*
 * Lets the player move a 2x2 rectangle over the grid and store every storable building under it.
 * Entering centres the rectangle on the rounded camera centre, switches the UI to edit mode, hides
 * mobs, shows a panel and wires the construct buttons to __OnAttept and __OnCancel. LeaveImpl
 * reverses each of these steps. On attempt, it gathers the buildings under the rectangle, asks for
 * confirmation when any has a grow ability, and passes them to GameUI.Storage.
 */
using UnityEngine;

using System.Linq;

using President.Models;
using President.Grid;
using President.Networking;
using President.Views;

using Area = President.Models.RectArea;
using Store = President.Models.RectArea;

namespace President.App.MainStates
{
	public class RectStoreSelectState : PlayingState
	{
		private FieldRange m_range;
		private BasicPanel m_panel;

		protected override void EnterImpl()
		{
			var pos = GridCamera.Instance.centerPos;
			// Rounding snaps the rectangle to whole cells; for example, a centre of (3.6, -1.2)
			// becomes (4, -1).
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			var size = new Vector2(2,2);

			GridRangeSelector gridRange = facade.CreateFieldRange( pos, size, IsPlacable );
			// IsPlacable always returns true, so this semi-transparent white is the colour shown
			// at every position.
			gridRange.okColor = new Color(1,1,1,0.5f);
			gridRange.UpdateState();

			m_range = gridRange.range;
			// Input movement is limited to the selection range until LeaveImpl clears it.
			GridInput.Instance.moveRange = gridRange.range;
			
			GameUI.Instance.Edit();
			GameUI.Instance.ConstructButton.Show(false, false, false, false, int.MaxValue);

			MobController.Instance.HideAllMob();

			LayerManager.Instance.PlottingMode();

			m_panel = PanelManager.Instance.Show<BasicPanel>("RectStoreSelectPanel");
			// Closing the panel behaves like pressing cancel.
			m_panel.OnRequestClose += __OnCancel;

			// attept
			InjectHandler( GameUI.Instance.ConstructButton.Attept, "__OnAttept" );
			InjectHandler( GameUI.Instance.ConstructButton.Cancel, "__OnCancel" );
		}

		protected override void LeaveImpl()
		{
			facade.StartNormal();

			GameUI.Instance.View();
			GameUI.Instance.ConstructButton.Hide();

			MobController.Instance.ShowAllMob();
			LayerManager.Instance.NormalMode();
			if( m_panel != null ) {
				m_panel.Hide ();
				m_panel = null;
			}

			GridInput.Instance.moveRange = null;
		}

		protected void InjectHandler(Button button, string handler)
		{
			// Handlers are named by string on this gameObject, so renaming __OnAttept or
			// __OnCancel means updating these strings too.
			button.Receiver = gameObject;
			button.Method = handler;
		}

		static bool IsPlacable(Area area) { return true; }

		protected void __OnAttept()
		{
			UserModel user = facade.loginUser;

			// A building covering several cells of the area is returned once per cell, and the set
			// keeps it only once. Buildings that are hunting or not storable are left out.
			var buildings = new System.Collections.Generic.HashSet<BuildingModel>(
				from pos in m_range.area
				select user.buildings.collisionMap.Get(pos) into b
				where b != null && b.IsStorable(user, false)
				where b.hunting == null
				select b
			);

			// With nothing to store, the buttons stay enabled and nothing happens.
			if (!buildings.Any()) return;

			// Both buttons stay disabled until storage completes or the confirmation is declined,
			// which prevents a second request.
			GameUI.Instance.ConstructButton.Attept.SetEnable(false);
			GameUI.Instance.ConstructButton.Cancel.SetEnable(false);

			var hasRealLoss = false;

			foreach (var b in buildings)
			{
				// A grow ability marks a building whose population the confirmation message warns
				// will reset.
				var isRealloss = b.abilities.OfType<GrowBuildingAbilityModel>().Any();

				if (isRealloss)
				{
					hasRealLoss = true;
				}
			}

			if (hasRealLoss)
			{
				var message = "人口がリセットされる建物が\n含まれています\n本当に倉庫に入れますか？";

				GameUI.Instance.ShowConfirmPanel(message, () =>
				{
					// Storability is checked again when the dialog is confirmed, so buildings that
					// stopped being storable in the meantime are skipped.
					GameUI.Instance.Storage(buildings.Where(b => b.IsStorable(user, false))
													.Select(b => facade.Retrieve(b)), m_range.area,
						() =>
					{
						GameUI.Instance.ConstructButton.Attept.SetEnable(true);
						GameUI.Instance.ConstructButton.Cancel.SetEnable(true);
					});
				},
				() =>
				{
					GameUI.Instance.ConstructButton.Attept.SetEnable(true);
					GameUI.Instance.ConstructButton.Cancel.SetEnable(true);
				});
			} 
			else
			{
				GameUI.Instance.Storage(buildings.Where(b => b.IsStorable(user, false))
												 .Select(b => facade.Retrieve(b)), m_range.area,
					() =>
					{
						GameUI.Instance.ConstructButton.Attept.SetEnable(true);
						GameUI.Instance.ConstructButton.Cancel.SetEnable(true);
					}
				);
			}

			
		}

		protected void __OnCancel()
		{
			Enter<InGameState>();
		}

	}
}
