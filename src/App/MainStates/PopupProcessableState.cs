namespace President.App.MainStates
{
	/// <summary>
	/// A main state that may show an error popup raised by work running in the background of the
	/// city (for instance the mission list fetched when new missions are due).
	/// </summary>
	public class PopupProcessableState : PlayingState
	{
	}
}
