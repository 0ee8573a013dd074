namespace President.ViewModels
{
	/// <summary>
	/// The travel screen: OK goes back to the city; choosing the figure's sex asks for it.
	/// </summary>
	public class TravelChooseViewModel : ViewModel
	{
		public event Command OnOk;
		public event Command OnChooseSex;
	}
}
