using System.Collections.Generic;
using System.Linq;
using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// The present box: the presents fetched so far (pages are appended as the list scrolls to
	/// its end), accepting one (OnAccept gets the PresentModel) or all of them.
	/// </summary>
	public class PresentListViewModel : BasicViewModel
	{
		private List<PresentModel> m_presents = new List<PresentModel>();

		public event Command OnAcceptAll;
		public event CommandWithArg OnAccept;
		public event Command OnScrollEnd;

		public IEnumerable<PresentModel> presents { get { return m_presents; } }

		public int count { get { return m_presents.Count; } }

		public bool isEmpty { get { return m_presents.Count == 0; } }

		public void AppendPresent(IEnumerable<PresentModel> presents)
		{
			m_presents.AddRange(presents.Where(p => m_presents.All(x => x.id != p.id)));
			SetDirty();
		}

		public void RemovePresent(int presentId)
		{
			m_presents.RemoveAll(p => p.id == presentId);
			SetDirty();
		}
	}
}
