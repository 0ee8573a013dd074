/*
 * Shop event settings registered as the SHOP subclass of EventModel: a flag for the event look of
 * the shop button, the event categories to show, three image names and a notice page address. Each
 * image property turns its stored name into a UI sprite whenever it is read, and gives null when
 * no name is set.
 */
using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// ショップイベント
	/// Dresses the shop for an event and can put event categories in it.
	/// </summary>
	[SubClass(EventModelType.SHOP)]
	public class ShopEventModel : EventModel
	{
		[SerializableField("showEventShop", "ショップボタンをイベント表示にするか"), Optional]
		protected bool m_showEventShop;

		/// <summary>
		/// Ids of the event categories to show; the list starts empty.
		/// </summary>
		[SerializableField("showEventCategory", "表示するイベントカテゴリ"), Optional]
		protected List<int> m_showEventCategory = new List<int>();

		[SerializableField("frontImage"), Optional]
		protected string m_frontImage;

		[SerializableField("backImage"), Optional]
		protected string m_backImage;

		[SerializableField("infomationImage"), Optional]
		protected string m_infomationImage;

		[SerializableField("infomationUrl", "お知らせのページ"), Optional]
		protected string m_infomationUrl;

		public bool showEventShop { get { return m_showEventShop; } }

		public List<int> showEventCategory { get { return m_showEventCategory; } }

		public SpriteRepresentation frontImage { get { return ToSprite(m_frontImage); } }

		public SpriteRepresentation backImage { get { return ToSprite(m_backImage); } }

		public SpriteRepresentation infomationImage { get { return ToSprite(m_infomationImage); } }

		public string infomationUrl { get { return m_infomationUrl; } }

		/// <summary>
		/// A null or empty name gives null instead of a sprite, so anyone reading frontImage,
		/// backImage or infomationImage has to handle null.
		/// </summary>
		static SpriteRepresentation ToSprite(string name)
		{
			return string.IsNullOrEmpty(name) ? null : SpriteRepresentation.UI(name);
		}
	}
}
