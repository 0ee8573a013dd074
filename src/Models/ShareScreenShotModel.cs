/*
 * Read-only data for a screenshot-sharing reward: the reward list, whether it can be received, a
 * last switch date kept as a raw string, and three switches. Each property only returns its
 * serialized field.
 */
using System.Collections.Generic;

namespace President.Models
{
	
	public class ShareScreenShotModel
	{
		[SerializableField("reward")]
		protected List<Reward> m_rewrd;

		[SerializableField("canReceive")]
		protected bool m_canReceive;

		[SerializableField("lastSwitchDate")]
		protected string m_lastSwitchDate;
		
		/// <summary>
		/// The three Optional switches start at true from their initializers, so they read true
		/// unless deserialization writes a value.
		/// </summary>
		[SerializableField("enable"), Optional]
		protected bool m_enable = true;

		[SerializableField("enableFacebook"), Optional]
		protected bool m_enableFacebook = true;

		[SerializableField("enableTwitter"), Optional]
		protected bool m_enableTwitter = true;

		public List<Reward> reward
		{
			get
			{
				return m_rewrd;
			}
		}

		public bool canReceive
		{
			get
			{
				return m_canReceive;
			}
		}

		public string lastSwitchDate
		{
			get
			{
				return m_lastSwitchDate;
			}
		}

		public bool enable
		{
			get
			{
				return m_enable;
			}
		}

		public bool enableFacebook
		{
			get
			{
				return m_enableFacebook;
			}
		}

		public bool enableTwitter
		{
			get
			{
				return m_enableTwitter;
			}
		}
	}
}
