namespace President.Grid
{
	/// <summary>
	/// A presenter of the building prefab that callers only ever remove (from buildings made for
	/// display and from temporary copies). Nothing in the sources says what it shows, so it shows
	/// nothing.
	/// </summary>
	public class MovingConstPresenter : BuildingHandler
	{
	}
}
