namespace President.Grid
{
	/// <summary>
	/// The normal mode of the city: the player scrolls, zooms and taps balloons; tapping a
	/// building selects it and brings up its buttons, holding a movable building long enough
	/// starts moving it. Zooming out past the overlook start offers the overview map, which comes
	/// back here when it ends.
	/// </summary>
	public class GridViewer : OverlookToggleable
	{
		private Building m_selected;

		protected override void SetupInputMode()
		{
			gridInput.SetMode(true, true, true, true, false);
		}

		public override void Initialize()
		{
			base.Initialize();
			gridInput.OnSelectBuilding += OnSelectBuilding;
			gridInput.OnHoldBuilding += OnHoldBuilding;
		}

		protected override void LeaveImpl()
		{
			gridInput.OnSelectBuilding -= OnSelectBuilding;
			gridInput.OnHoldBuilding -= OnHoldBuilding;
			Select(null);
			base.LeaveImpl();
		}

		protected override void OverlookCallback()
		{
			facade.StartNormal();
		}

		protected virtual void OnSelectBuilding(Building building)
		{
			Select(building);
			if (building != null)
			{
				GameUI.Instance.ShowInformationButtons();
			}
			else
			{
				GameUI.Instance.HideInformationButtons();
			}
		}

		/// <summary>
		/// value is how long the building has been held, 1 when the hold is complete.
		/// </summary>
		protected virtual void OnHoldBuilding(Building building, float value)
		{
			if (building != null && value >= 1f && (building.isMoveable || building.pretendMoveable))
			{
				Select(null);
				facade.StartMove(building, true);
			}
		}

		private void Select(Building building)
		{
			if (m_selected != null)
			{
				m_selected.selected = false;
			}
			m_selected = building;
			if (m_selected != null)
			{
				m_selected.selected = true;
			}
		}
	}
}
