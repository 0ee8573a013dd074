namespace President.ViewModels
{
	/// <summary>
	/// The frame of a web page panel: its title, and the close and back buttons, which raise
	/// OnRequestClose and OnRequestBack for the state that opened the page.
	/// </summary>
	public class WebViewViewModel : ViewModel
	{
		public event Command OnRequestClose = delegate { };
		public event Command OnRequestBack = delegate { };

		public WebViewViewModel(string title)
		{
			this.title = title;
		}

		public string title { get; private set; }

		public void Close()
		{
			OnRequestClose();
		}

		public void Back()
		{
			OnRequestBack();
		}
	}
}
