namespace President.Grid
{
	/// <summary>
	/// The mode for picking a building in the city: only selecting, scrolling and zooming.
	/// </summary>
	public class BuildingSelector : GridManipulator
	{
		protected override void SetupInputMode()
		{
			gridInput.SetMode(false, true, true, true, false);
		}
	}
}
