using President.ViewModels.PanelStorage;

namespace President.ViewModels
{
	/// <summary>
	/// One entry of a storage list (a stored building, an item, a building to develop or
	/// convert): what the cell shows, whether it can be taken out (and why not), and how many of
	/// it are being sold and for how much. OnSelect selects it in its storage panel.
	/// </summary>
	public abstract class ContentViewModel : ViewModel
	{
		private int m_sellCount;

		public Command OnSelect;

		protected ContentViewModel(ViewModel parent)
		{
			SetParent(parent);
			OnSelect = () =>
			{
				var storage = this.parent as PanelStorageViewModel;
				if (storage != null)
				{
					storage.selectedItem = this;
				}
			};
		}

		public abstract string name { get; }
		public abstract SpriteRepresentation image { get; }
		public abstract string description { get; }

		/// <summary>
		/// How many the user has.
		/// </summary>
		public abstract int num { get; }

		public virtual bool hasInfo { get { return false; } }
		public virtual bool hasDesc { get { return false; } }
		public virtual bool isNew { get { return false; } }

		/// <summary>
		/// The sign of the building's footprint; none for what is not a building.
		/// </summary>
		public virtual string gridSprite { get { return null; } }

		public virtual bool takeable { get { return true; } }
		public virtual string takeableDescription { get { return string.Empty; } }
		public virtual string level { get { return string.Empty; } }

		/// <summary>
		/// How many are to be sold, 0 to num.
		/// </summary>
		public int sellCount
		{
			get { return m_sellCount; }
			set
			{
				m_sellCount = value < 0 ? 0 : (value > num ? num : value);
				SetDirty();
			}
		}

		/// <summary>
		/// The coins the sale brings.
		/// </summary>
		public abstract int sellPrice { get; }
	}
}
