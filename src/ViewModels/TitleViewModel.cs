namespace President.ViewModels
{
	/// <summary>
	/// The title screen's buttons: start, the service-end notice, the advanced login and clearing
	/// the download cache.
	/// </summary>
	public class TitleViewModel : ViewModel
	{
		public event Command OnStart;
		public event Command OnServiceEnd;
		public event Command OnAdvanced;
		public event Command OnCache;
	}
}
