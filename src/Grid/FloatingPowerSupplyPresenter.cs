namespace President.Grid
{
	/// <summary>
	/// The power/water indicator of a building placed in the city: the indicator floats over the
	/// building. Removed from buildings made only for display.
	/// </summary>
	public class FloatingPowerSupplyPresenter : PowerSupplyPresenter
	{
	}
}
