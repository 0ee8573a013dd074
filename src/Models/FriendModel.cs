/*
 * Defines the friend social state: a visitor flag, multi-play status, polling interval, friend
 * events and in-app notifications. It also defines the message model used for friend chat. A
 * FriendMessageModel takes its gender flag from the logged-in user for its own messages or from
 * the attached visitor otherwise, and relays the visitor's load completion through its own
 * OnCompleteLoad event.
 */
using UnityEngine;
using System.Collections.Generic;
using President.Models;
using President.Grid;
using President.Models.Defs;
using President.Models.Apis;


namespace President.Models
{
	public class FriendSocialModel
	{
		[SerializableField ("visitor")]
		protected bool m_hasVisitor;
		[SerializableField ("multiShow")]
		[Optional]
		private MultiPlayStatusModel m_multiShowModel;

		/// <summary>
		/// Unlike its neighbors, this field carries no SerializableField attribute; it is filled
		/// through the messages setter.
		/// </summary>
		private List<FriendMessageModel> m_messages = new List<FriendMessageModel> ();

		[SerializableField ("pollingInterval")]
		private float m_interval = 10.0f;

		[SerializableField ("events")]
		private List<FriendEventModel> m_events = new List<FriendEventModel> ();
		
		[SerializableField ("users")]
		[TemporaryOptional]
		private List<InAppNotificationModel> m_inAppNotifications = new List<InAppNotificationModel> ();

		public FriendSocialModel ()
		{
		}

		public bool hasVisitor {
			get { return m_hasVisitor; }
		}
		
		public List<FriendMessageModel> messages
		{
			get { return m_messages; }
			set { m_messages = value; }
		}

		public float interval {
			get { return m_interval; }
			set{ m_interval = value; }
		}

		public List<FriendEventModel> events {
			get { return m_events; }
		}

		public List<InAppNotificationModel> inAppNotifications {
			get { return m_inAppNotifications; }
		}

		public MultiPlayStatusModel multiShowModel {
			get { return m_multiShowModel; }
		}
	}

	/// <summary>
	/// フレンドメッセージパラメータ
	/// </summary>
	public class FriendMessageModel
	{
		/// <summary>
		/// Stamped with the local time when the object is constructed.
		/// </summary>
		public System.DateTime date = System.DateTime.Now;

		private string m_name;
		private string m_message;

		public event System.Action OnCompleteLoad;
		
		private bool m_isPlaceholder;
		
		private int m_id;

		public bool isMale {
			get;
			private set;
		}
		
		public bool self {
			get;
			private set;
		}
		
		public bool isSystem {
			get;
			private set;
		}

		public Visitor visitor {
			get;
			private set;
		}

		public string name {
			get { return m_name; }
		}

		public string massage {
			get { return m_message; }
		}

		public bool isRead {
			get;set;
		}
		
		public bool isPlaceholder {
			get { return m_isPlaceholder; }
		}

		public int id {
			get{ return visitor.model.id; }
		}


		public FriendMessageModel ()
		{
		}

		public FriendMessageModel (string name, string message, bool self = false, Visitor visitor = null, bool isPlaceholder = false, bool isSystem = false) : this ()
		{
			m_name = name;
			m_message = message;
			this.self = self;
			this.visitor = visitor;
			this.isSystem = isSystem;

			// Own messages use the login user's passport, other messages use the visitor's, and a
			// null visitor gives 0. isMale is true only for passport 1.
			int passportId = (self ? GridFacade.Instance.loginUser.passport.passportId : visitor != null ? visitor.model.passportId : 0);

			isMale = (passportId == 1);

			m_isPlaceholder = isPlaceholder;
			
			// Subscribes only when a visitor exists, so messages without a visitor never raise
			// OnCompleteLoad.
			if(visitor != null)
				visitor.OnCompleteLoad += delegate { OnCompleteLoad.SafeInvoke(); };
		}
	}
}
