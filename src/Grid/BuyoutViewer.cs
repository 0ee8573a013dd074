namespace President.Grid
{
	/// <summary>
	/// The mode that shows the areas buildings may be bought out in: the player looks around and
	/// taps buildings, but nothing is moved.
	/// </summary>
	public class BuyoutViewer : GridManipulator
	{
		protected override void SetupInputMode()
		{
			gridInput.SetMode(false, true, true, true, false);
		}

		public void Initialize()
		{
			SingletonBehaviour<LayerManager>.Instance.NormalMode();
		}
	}
}
