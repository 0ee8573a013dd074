using President.Grid;

namespace President.ViewModels
{
	/// <summary>
	/// The balloon over a visitor who helped: thank them, follow or unfollow them. enableUI
	/// says whether the balloon is up.
	/// </summary>
	public class ThankYouViewModel : ViewModel
	{
		private Visitor m_visitor;

		public event Command OnThankYou;
		public event Command OnFollow;
		public event Command OnUnFollow;

		public ThankYouViewModel(Visitor visitor)
		{
			m_visitor = visitor;
			enableUI = true;
		}

		public bool enableUI { get; set; }

		public void UpdateModel(Visitor visitor)
		{
			m_visitor = visitor;
			enableUI = true;
		}

		public string name { get { return m_visitor != null && m_visitor.model != null ? m_visitor.model.name : string.Empty; } }

		public bool isFollow { get { return m_visitor != null && m_visitor.model != null && m_visitor.model.isFollow; } }
	}
}
