using System;

namespace President.Networking
{
	/// <summary>
	/// Names the path an Api class is posted to, e.g. [EntryPoint("/users/rename")]. The first
	/// path segment ("users") is the key under which the server's region list may route the
	/// request to another region; defaultRegion is used when neither that list nor the player's
	/// stored region names one.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class EntryPointAttribute : Attribute, IHasDescriptionAttribute
	{
		public string partialUrl { get; private set; }
		public string description { get; private set; }
		public string defaultRegion { get; set; }

		private string m_regionApiKey;

		public EntryPointAttribute(string partialUrl)
		{
			this.partialUrl = partialUrl;
		}

		public EntryPointAttribute(string partialUrl, string description) : this(partialUrl)
		{
			this.description = description;
		}

		/// <summary>
		/// The path with a leading "/", so it can follow the host directly.
		/// </summary>
		public string prefixedPartialUrl
		{
			get { return partialUrl.StartsWith("/") ? partialUrl : "/" + partialUrl; }
		}

		/// <summary>
		/// The key looked up in ApiRegionManager; unless set, the first path segment.
		/// </summary>
		public string regeionApiKey
		{
			get
			{
				if (!string.IsNullOrEmpty(m_regionApiKey))
				{
					return m_regionApiKey;
				}
				var path = prefixedPartialUrl.Substring(1);
				var slash = path.IndexOf('/');
				return slash < 0 ? path : path.Substring(0, slash);
			}
			set { m_regionApiKey = value; }
		}
	}
}
