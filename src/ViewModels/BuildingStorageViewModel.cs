/*
 * Tracks the selected store category group for a storage screen: the Tab command parses an id,
 * stores the matching definition and pushes it to the StorageButtons.
 */
namespace President.ViewModels
{
	using President.Game;
	using President.Models.Defs;

	public class BuildingStorageViewModel : ViewModel
	{
		private StoreCategoryGroupDef m_category;
		private StorageButtons m_buttons;

		public BuildingStorageViewModel(StorageButtons buttons)
		{
			m_buttons = buttons;
		}

		public int category
		{
			get
			{
                return m_category == null ? 0 : m_category.id;
			}
			set
			{
                // Id 0 means no category (null), and other ids are looked up through Def.
                m_category = value == 0 ? null : Def<President.Models.Defs.StoreCategoryGroupDef>.Get(value);
			}
		}

		protected void Tab(string param)
		{
			// int.Parse throws on a non-numeric parameter.
			var id = int.Parse(param);
			category = id;

			SetDirty();

			m_buttons.SetCategory(m_category);
		}
	}
}
