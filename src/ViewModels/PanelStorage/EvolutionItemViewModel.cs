/*
 * Wraps an item with its evolution record and the user. The storage list shows the evolution
 * count, allows taking only while the record reports it can evolve, and shows an expiry line for a
 * matching event item.
 */
using System;
using President.Models;

namespace President.ViewModels.PanelStorage {
	public class EvolutionItemViewModel : ItemViewModel {
		private EvolutionModel m_evo;
		private UserModel m_user;

		public EvolutionItemViewModel(PanelStorageViewModel parent, ItemModel item, EvolutionModel evo, UserModel user) : base(parent, item) {
			this.model = item;
			m_evo = evo;
			m_user = user;
		}

		public EvolutionModel evolution { get { return m_evo; } }
		public override int num { get { return m_evo.count; } }
		public bool isSR { get { return false; } }
		public override bool takeable { get { return m_evo.isCanEvolution(); } }
		public override string takeableDescription { get { return "これ以上アップグレードできません"; } }

		public string expire {
			get {
				var dateTimeFormat = GameString.GetString(Message.Common_msg.ITEM_INFO_EXPIRED);

				// The first event item with the same item id decides the text. An expiry at
				// DateTime.MaxValue counts as no expiry and yields an empty string, and so does
				// finding no match.
				foreach(var item in m_user.eventItems) {
					if(item.item.id == this.model.item.id) {
						return (System.DateTime.MaxValue <= item.expire) ? string.Empty : string.Format(dateTimeFormat, LanguageHelper.FormatDateTime(item.expire));
					}
				}
				return string.Empty;
			}
		}

		public string range { get { return string.Empty; } }
		public ViewModel desc { get { return null; } }
	}
}
