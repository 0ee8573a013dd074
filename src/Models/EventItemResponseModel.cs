using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// The player's event items, the whole list.
	/// </summary>
	public class EventItemResponseModel
	{
		[SerializableField("eventItems")]
		protected List<ItemModel> m_eventItems;

		public List<ItemModel> eventItems
		{
			get { return m_eventItems; }
		}
	}
}
