namespace President.App.MainStates.SetUpStates.InternalStates
{
	/// <summary>
	/// Shared base for the settings screen's inner states; panels come from the owning SetUpState
	/// through manager.
	/// </summary>
	public class Base : LightWeightState<SetUpState>
	{
		public Panels panels
		{
			get { return manager.panels; }
		}

		protected GameUI gameUI
		{
			get { return GameUI.Instance; }
		}

		protected virtual void OnBack()
		{
		}
	}

	/// <summary>
	/// No inner state open: only the settings panel itself is shown.
	/// </summary>
	public class OffState : Base
	{
	}
}
