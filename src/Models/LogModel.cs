/*
 * A serialized log entry with a translated message, a time, a color tag for that time, and an
 * optional category, icon and user. LogUserModel carries only the user's id, region and areaId and
 * returns fixed values for every other member.
 */
using System;
using Message;

namespace President.Models
{
	public class LogModel
	{
		[SerializableField("message")]
		protected TranslateModel	m_message;
		[SerializableField("actionTime")]
		protected DateTime	m_time;
		[SerializableField("timeColorTag")]
		protected string	m_timeColorTag;

		[Optional]
		[SerializableField("category")]
		protected LogCategory m_category;

		[Optional]
		[SerializableField("icon")]
		protected LogIcon m_icon;

		[Optional]
		[SerializableField("user")]
		protected LogUserModel m_user;


		public LogModel()
		{
		}

		public LogModel( string message, DateTime time )
		{
			// Only the message and time are set here; timeColorTag, category, icon and user keep
			// their defaults.
			m_message	= new TranslateModel(message, string.Empty, string.Empty, string.Empty);
			m_time		= time;
		}
		/// <summary>
		/// If span is omitted it is TimeSpan.Zero, so the entry is stamped now. A span of 5 minutes
		/// dates it five minutes back.
		/// </summary>
		public LogModel( string message, LogCategory category, LogIcon icon, [System.Runtime.InteropServices.Optional]TimeSpan span )
		{
			m_message	= new TranslateModel(message, string.Empty, string.Empty, string.Empty);
			m_time		= TimeProvider.time - span;
			m_category = category;
			m_icon	   = icon;
		}

		public string message { get { return m_message.Value; } }
		public DateTime time { get { return m_time; } }
		public string timeColorTag { get { return m_timeColorTag; } }
		public LogCategory category { get { return m_category; } }

		public LogIcon icon{ get{ return m_icon; } }

		public IUserRelationshipModel user { get { return m_user; } }
	}

	public class LogUserModel : IMinimumUserModel, IUserRelationshipModel
	{
		[SerializableField("userId")]
		protected	int	m_id;
		[SerializableField("region")]
		protected string m_region;
		[OptionalAttribute]
		[SerializableField("areaId", "areaId")]
		protected XorInt m_areaId;

		public LogUserModel()
		{
		}

		public int id
		{
			get{ return m_id; }
			set{ m_id = value; }
		}

		public string region
		{
			get { return m_region; }
			set { m_region = value; }
		}

		public int	areaId
		{
			get { return m_areaId; }
			set { m_areaId = value; }
		}

		/// <summary>
		/// name is always empty and follow and follower are always false.
		/// </summary>
		public string name { get { return string.Empty; } }
		public bool follow { get { return false; } }
		public bool follower { get { return false; } }
	}
}
