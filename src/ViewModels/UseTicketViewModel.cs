using System;
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// The panel that picks a time ticket to shorten a wait: that of a building, or one ending at
	/// a given time. It lists the user's ticket stacks; choosing one makes it selectedItem
	/// (selectedItem.ticket stays null until then) and raises OnSelect. OnUseTicket, OnCancelTicket and OnClose raise
	/// OnOk, OnCancel and OnRequestClose; the caller decides what they do.
	/// </summary>
	public class UseTicketViewModel : ViewModel
	{
		/// <summary>
		/// One ticket stack of the list.
		/// </summary>
		public class TicketViewModel : ViewModel
		{
			private readonly UseTicketViewModel m_owner;

			public TicketViewModel(UseTicketViewModel owner, ItemModel ticket) : base(owner)
			{
				m_owner = owner;
				this.ticket = ticket;
			}

			/// <summary>
			/// The user's stack of this ticket; null for "nothing chosen".
			/// </summary>
			public ItemModel ticket { get; private set; }

			public string name { get { return ticket != null ? ticket.Item.name : string.Empty; } }
			public string description { get { return ticket != null ? ticket.Item.description : string.Empty; } }
			public SpriteRepresentation icon { get { return ticket != null ? ticket.Item.icon : null; } }
			public int count { get { return ticket != null ? ticket.Count : 0; } }

			/// <summary>
			/// The time one ticket takes off.
			/// </summary>
			public TimeSpan value
			{
				get
				{
					var def = ticket != null ? ticket.Item as TicketItemDef : null;
					return def != null ? def.value : TimeSpan.Zero;
				}
			}

			public bool selected { get { return ticket != null && m_owner.selectedItem == this; } }

			public void OnSelect()
			{
				m_owner.Select(this);
			}
		}

		private readonly UserModel m_user;
		private readonly Building m_building;
		private readonly DateTime? m_finishedAt;
		private readonly List<TicketViewModel> m_items;
		private TicketViewModel m_selectedItem;

		public event Action OnOk = () => { };
		public event Action OnSelect = () => { };
		public event Action OnCancel = () => { };
		public event Action OnRequestClose = () => { };

		/// <summary>
		/// For a wait that ends at finishedAt.
		/// </summary>
		public UseTicketViewModel(UserModel user, DateTime finishedAt) : this(user, null, finishedAt)
		{
		}

		/// <summary>
		/// For the current wait of building.
		/// </summary>
		public UseTicketViewModel(UserModel user, Building building) : this(user, building, null)
		{
		}

		private UseTicketViewModel(UserModel user, Building building, DateTime? finishedAt)
		{
			m_user = user;
			m_building = building;
			m_finishedAt = finishedAt;
			m_items = user.items.tickets[ItemDef.TYPE.TICKET]
				.Where(x => x.Count > 0)
				.Select(x => new TicketViewModel(this, x))
				.ToList();
			m_selectedItem = new TicketViewModel(this, null);
		}

		/// <summary>
		/// The ticket asked for a building's active skill rather than its other waits.
		/// </summary>
		public bool isSkillBoost { get; set; }

		public List<TicketViewModel> items { get { return m_items; } }

		public bool hasTickets { get { return m_items.Count > 0; } }

		public TicketViewModel selectedItem { get { return m_selectedItem; } }

		public bool isSelected { get { return m_selectedItem.ticket != null; } }

		/// <summary>
		/// The time left of the wait (zero when it is not known or already over).
		/// </summary>
		public TimeSpan remainingTime
		{
			get
			{
				TimeSpan rest = TimeSpan.Zero;
				if (m_finishedAt.HasValue)
				{
					rest = m_finishedAt.Value - TimeProvider.time;
				}
				else if (m_building != null && m_building.buildingModel != null)
				{
					var model = m_building.buildingModel;
					if (model.toBePromoted && model.promotion != null)
					{
						rest = model.promotion.GetRemainingTime(model);
					}
					else if (!model.completed)
					{
						rest = model.buildingTimeRemainings;
					}
				}
				return rest > TimeSpan.Zero ? rest : TimeSpan.Zero;
			}
		}

		public void Select(TicketViewModel item)
		{
			m_selectedItem = item ?? new TicketViewModel(this, null);
			SetDirty();
			OnSelect();
		}

		public void OnUseTicket()
		{
			OnOk();
		}

		public void OnCancelTicket()
		{
			OnCancel();
		}

		public void OnClose()
		{
			OnRequestClose();
		}
	}
}
