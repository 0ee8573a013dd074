using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Defs;
using Assets.President.ViewModels;

namespace President.ViewModels
{
	/// <summary>
	/// The shop screen: its menu (the category groups, in their order), the gacha shown when a
	/// gacha category is open, whether the terms links and the back button show, and the
	/// commands of the terms links, the gacha rules and the gacha itself.
	/// </summary>
	public class StoreViewModel : ViewModel
	{
		private UserModel m_user;
		private PanelBuild m_panel;
		private List<StoreCategoryGroupDef> m_menuCategoryGroups;

		public Command OnGoldTos = () => { };
		public Command OnComTrans = () => { };
		public Command OnPayment = () => { };
		public Command OnGachaRule = () => { };
		public Command OnGacha = () => { };

		public StoreViewModel(UserModel user, PanelBuild panel)
		{
			m_user = user;
			m_panel = panel;
			m_menuCategoryGroups = Def<StoreCategoryGroupDef>.GetAll().ToList();
		}

		public List<StoreCategoryGroupDef> menuCategoryGroups { get { return m_menuCategoryGroups; } }

		/// <summary>
		/// Where the first gacha category is in the menu (0 when there is none).
		/// </summary>
		public int gachaCategoryIndex
		{
			get
			{
				var index = m_menuCategoryGroups.FindIndex(x => x.type == CategoryType.GACHA || x.type == CategoryType.GACHAEVENT);
				return index < 0 ? 0 : index;
			}
		}

		public GachaViewModel gacha { get; set; }

		public bool isShowTerms { get; set; }

		public bool isBack { get; set; }

		public bool isGacha { get { return gacha != null; } }
	}
}
