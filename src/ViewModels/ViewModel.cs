using System.Collections.Generic;

namespace President.ViewModels
{
	/// <summary>
	/// Observable base of every view model. SetDirty tells each subscribed handler (a
	/// BindingContext, which then refreshes its binders in LateUpdate) that values changed. parent
	/// is where a command that this model does not handle is looked for next.
	/// </summary>
	public class ViewModel
	{
		protected static Logger logger = new Logger("view model");

		List<IViewModelHandler> m_handlers = new List<IViewModelHandler>();
		ViewModel m_parent;

		public ViewModel()
		{
		}

		public ViewModel(ViewModel parent)
		{
			m_parent = parent;
		}

		public ViewModel parent
		{
			get { return m_parent; }
		}

		public void SetParent(ViewModel parent)
		{
			m_parent = parent;
		}

		public void Subscribe(IViewModelHandler handler)
		{
			if (!m_handlers.Contains(handler))
			{
				m_handlers.Add(handler);
			}
		}

		public void Unsubscribe(IViewModelHandler handler)
		{
			m_handlers.Remove(handler);
		}

		/// <summary>
		/// Handlers are called on a copy of the list, so one may unsubscribe while being told.
		/// </summary>
		public void SetDirty()
		{
			foreach (var handler in m_handlers.ToArray())
			{
				handler.OnChange();
			}
		}

		/// <summary>
		/// Drops every handler. Subclasses release what they hold and call the base.
		/// </summary>
		public virtual void Dispose()
		{
			m_handlers.Clear();
		}
	}
}
