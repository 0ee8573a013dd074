using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// One event of the store's event menu: its images, the page announcing it and what it
	/// sells (the first item fills the event tab).
	/// </summary>
	public class EventStoreModel
	{
		[SerializableField("storeItems")]
		protected List<EventStoreItemModel> m_storeItems;
		[SerializableField("announcementImage")]
		protected string m_announcementImage;
		[SerializableField("titleImage")]
		protected string m_titleImage;
		[Optional]
		[SerializableField("announcementUrl")]
		protected string m_announcementUrl;

		public List<EventStoreItemModel> storeItems
		{
			get { return m_storeItems; }
		}

		public SpriteRepresentation announcementImage
		{
			get { return SpriteRepresentation.Common(m_announcementImage); }
		}

		public SpriteRepresentation titleImage
		{
			get { return SpriteRepresentation.Common(m_titleImage); }
		}

		public string announcementUrl
		{
			get { return m_announcementUrl; }
		}
	}
}
