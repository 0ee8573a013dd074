/*
 * Declares four value types that implement IWebPage, each giving a page path, a title, a panel
 * prefab and an activity flag. All of them use the default prefab and report activity as false;
 * only WebPage takes its path from the caller.
 */
using UnityEngine;
using Message;

namespace President.Models.WebPage
{
	public struct WebPage : IWebPage
	{
		/// <summary>
		/// Chaining to this() zero-initialises the struct, so the auto-property with a private
		/// setter can be assigned inside the constructor.
		/// </summary>
		public WebPage(string webpath) : this()
		{            
			path = webpath;
		}

		public string path { get; private set; }
		/// <summary>
		/// A generic page has no localised title and returns an empty one.
		/// </summary>
		public string title { get { return string.Empty; } }
		public string panelPrefab { get {return WebPageConstants.DEFAULT_PREFAB;} }
		public bool activity { get { return false; } }
	}

	public struct GachaRule : IWebPage
	{
		int m_id;

		public GachaRule(int id)
		{
			m_id = id;
		}

		/// <summary>
		/// The id is appended unencoded, so an id of 5 gives "/tos/gacha-probability?id=5".
		/// </summary>
		public string path { get { return  "/tos/gacha-probability?id="+m_id;}}
		public string title { get { return GameString.GetString(Message.Common_msg.GACHA_RULE); } }
		public string panelPrefab { get {return WebPageConstants.DEFAULT_PREFAB;} }
		public bool activity { get { return false;}}
	}

	public struct ServiceEnd : IWebPage
	{
		public string path { get { return  "/information/gold-summary-announce";}}
		public string title { get { return GameString.GetString(Message.Common_msg.SERVICE_END); } }
		public string panelPrefab { get {return WebPageConstants.DEFAULT_PREFAB;} }
		public bool activity { get { return false;}}
	}

	public struct ServiceEndNewUser : IWebPage
	{
		/// <summary>
		/// This type shares ServiceEnd's title and differs only in its path.
		/// </summary>
		public string path { get { return  "/information/gold-summary-announce-new-user";}}
		public string title { get { return GameString.GetString(Message.Common_msg.SERVICE_END); } }
		public string panelPrefab { get {return WebPageConstants.DEFAULT_PREFAB;} }
		public bool activity { get { return false;}}
	}
}
