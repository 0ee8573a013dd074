/*
 * Describes each web page WebViewState can open as a small struct implementing IWebPage. Each
 * struct gives the server path appended to the region host, the panel title, the panel prefab
 * name, and whether the page opens through the native activity. Prefab names come from
 * WebPageConstants, and most pages use the default panel. Titles are localized strings, fixed
 * English words, or empty.
 */
namespace President.Models.WebPage
{
	/// <summary>
	/// Resource names returned as panelPrefab and passed to panels.Show. WebViewState casts the
	/// Ranking panel, so RANKING_PREFAB must yield a PanelWebViewRanking.
	/// </summary>
	static class WebPageConstants
	{
		public static readonly string DEFAULT_PREFAB = "WebViewDefaultPanel";
		public static readonly string NEWS_PREFAB = "WebViewNewsPanel";
		public static readonly string HELP_PREFAB = "WebViewHelpPanel";
		public static readonly string BANNED_PREFAB = "WebViewBannedPanel";
		public static readonly string RANKING_PREFAB = "WebViewRankingPanel";
	}

	public struct News : IWebPage
	{
        private string m_path;

        /// <summary>
        /// Because News is a struct, new News() leaves m_path null, so path falls back to "/news".
        /// An empty string passed here is kept rather than replaced, and it makes WebViewState
        /// close at once.
        /// </summary>
        public News(string path)
        {
            m_path = path;
        }

		public string path
        {
            get { return m_path ?? "/news"; }
        }

		public string title
        {
            get { return "News"; }
        }

		public string panelPrefab
		{
			get { return WebPageConstants.NEWS_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	/// <summary>
	/// Fixed help page on the help prefab, with an untranslated title.
	/// </summary>
	public struct Help : IWebPage
	{
		public string path
		{
			get { return "/help"; }
		}

		public string title
		{
			get { return "Help"; }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.HELP_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	/// <summary>
	/// Same null fallback as News, here to "/help", but on the default panel with an empty title.
	/// </summary>
	public struct HelpForTeamPvP : IWebPage
	{
		private string m_path;
		
		public HelpForTeamPvP(string path)
		{
			m_path = path;
		}

		public string path
		{
			get { return m_path??"/help"; }
		}

		public string title
		{
			get { return string.Empty; }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	/// <summary>
	/// The only page here whose activity is true, so WebViewState loads it with the "activity:"
	/// prefix and hides the web view.
	/// </summary>
	public struct SerialCode : IWebPage
	{
		public string path
		{
			get { return "/serial"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.SERIAL_CODE_TITLE); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return true; }
        }
	}

	/// <summary>
	/// The pages under /tos share the default prefab and localized titles, and differ only in path
	/// and string key.
	/// </summary>
	public struct TermsOfService : IWebPage
	{
		public string path
		{
			get { return "/tos/terms"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.TERMS_OF_SERVICE); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	public struct PrivacyPolicy : IWebPage
	{
		public string path
		{
			get { return "/tos/privacy"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.PRIVACY_POLICY); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	public struct GoldTOS : IWebPage
	{
		public string path
		{
			get { return "/tos/currency"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.GOLD_TERMS); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	public struct CommercialTransactions : IWebPage
	{
		public string path
		{
			get { return "/tos/commercial"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.COMMERCIAL_TRANSACTIONS); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	public struct FundSettlement : IWebPage
	{
		public string path
		{
			get { return "/tos/fund"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.FUND_SETTLEMENT); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	public struct License : IWebPage
	{
		public string path
		{
			get { return "/tos/license"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.LICENSE); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	/// <summary>
	/// Inquiry, GoldSummary and Banned all sit under the /information path.
	/// </summary>
	public struct Inquiry : IWebPage
	{
		public string path
		{
			get { return "/information/inquiry"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.INQUIRY); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	public struct GoldSummary : IWebPage
	{
		public string path
		{
			get { return "/information/gold-summary"; }
		}

		public string title
		{
			get { return GameString.GetString(Message.Common_msg.GOLD_SUMMARY); }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.DEFAULT_PREFAB; }
		}

		public bool activity
        {
            get { return false; }
        }
	}

	/// <summary>
	/// Uses its own banned prefab with an empty title.
	/// </summary>
	public struct Banned : IWebPage
	{
		public string path
		{
			get { return "/information/ban"; }
		}

		public string title
		{
			get { return string.Empty; }
		}

		public string panelPrefab
		{
			get { return WebPageConstants.BANNED_PREFAB; }
		}
		
		public bool activity
        {
            get { return false; }
        }
	}

    /// <summary>
    /// Paired with the ranking prefab. WebViewState detects this type with an is check and sets the
    /// ranking header sprite on the panel.
    /// </summary>
    public struct Ranking : IWebPage
    {
        public string path
        {
            get { return "/user-rankings/point"; }
        }

        public string title
        {
            get { return string.Empty; }
        }

        public string panelPrefab
        {
            get { return WebPageConstants.RANKING_PREFAB; }
        }

        public bool activity
        {
            get { return false; }
        }
    }
}
