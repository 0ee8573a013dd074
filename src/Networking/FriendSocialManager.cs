using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Grid;
using President.Models;

namespace President.Networking
{
	/// <summary>
	/// The visitors of a city visit (social room): makes and removes their figures, finds them by
	/// user id, and passes what they say and type on to the message log. Gift capsules handed to
	/// a visitor are held by its figure.
	/// </summary>
	public class FriendSocialManager : SingletonBehaviour<FriendSocialManager>
	{
		private static Logger logger = new Logger("networking.friend_social");

		[SerializeField]
		private FriendMessageLog m_friendMessageLog;

		private HashSet<int> m_metUsers = new HashSet<int>();

		public FriendMessageLog friendMessageLog
		{
			get
			{
				if (m_friendMessageLog == null)
				{
					m_friendMessageLog = GetComponentInChildren<FriendMessageLog>(true);
				}
				return m_friendMessageLog;
			}
		}

		/// <summary>
		/// The users met in this session's visits.
		/// </summary>
		public IEnumerable<int> metUsers { get { return m_metUsers; } }

		private IEnumerable<Visitor> visitors
		{
			get
			{
				var session = Session.current;
				var list = session.visitors.AsEnumerable();
				if (session.myVisitor != null)
				{
					list = list.Concat(new[] { session.myVisitor });
				}
				return list.Where(v => v != null && v.model != null);
			}
		}

		/// <summary>
		/// The visitor of that user in the current city, or null.
		/// </summary>
		public Visitor GetVisitor(int userId)
		{
			return visitors.FirstOrDefault(v => v.model.id == userId);
		}

		/// <summary>
		/// Makes the figure of a visitor and adds it to the session's visitors (the player's own, in a
		/// friend's city, is the session's myVisitor); onCreated gets it once its character has loaded.
		/// </summary>
		public void CreateVisitor(VisitorModel model, Action<Visitor> onCreated)
		{
			var passport = new PassportModel(model.passportId, model.variationNum);
			var visitor = Visitor.Create(passport, (v, holder, hasError) =>
			{
				// The character may load at once, and onCreated's state reads the model.
				v.model = model;
				if (onCreated != null)
				{
					onCreated(v);
				}
			});
			visitor.model = model;
			visitor.name = "Visitor_" + model.id;
			if (SingletonBehaviour<GridFacade>.Instance != null)
			{
				visitor.transform.parent = SingletonBehaviour<GridFacade>.Instance.transform;
			}
			if (model.id == Session.current.user.id)
			{
				Session.current.myVisitor = visitor;
			}
			else
			{
				Session.current.visitors.Add(visitor);
			}
		}

		public void DestroyVisitor(VisitorModel model)
		{
			var visitor = Session.current.visitors.FirstOrDefault(v => v != null && v.model != null && v.model.id == model.id);
			if (visitor == null)
			{
				return;
			}
			EndWriteMessage(model.id);
			Session.current.visitors.Remove(visitor);
			Destroy(visitor.gameObject);
		}

		public void AddMetUser(int userId)
		{
			m_metUsers.Add(userId);
		}

		/// <summary>
		/// Shows what a user said in the message log (system for messages the game makes).
		/// </summary>
		public void UpdateMessage(int userId, string message, bool system)
		{
			if (friendMessageLog == null)
			{
				return;
			}
			var visitor = GetVisitor(userId);
			var self = Session.current.self != null && Session.current.self.id == userId;
			friendMessageLog.UpdateMessage(NameOf(userId, visitor), message, self, visitor, system);
		}

		/// <summary>
		/// Shows in the log that a user is typing.
		/// </summary>
		public void BeginWriteMessage(int userId)
		{
			if (friendMessageLog == null)
			{
				return;
			}
			var visitor = GetVisitor(userId);
			friendMessageLog.BeginWriteMessage(NameOf(userId, visitor), visitor);
		}

		public void EndWriteMessage(int userId)
		{
			if (friendMessageLog == null)
			{
				return;
			}
			friendMessageLog.EndWriteMessage(userId);
		}

		public void ClearMessage()
		{
			if (friendMessageLog != null)
			{
				friendMessageLog.Clear();
			}
		}

		/// <summary>
		/// Hands a gift capsule to a visitor, who then holds it. False when the visitor is not
		/// here or already holds one.
		/// </summary>
		public bool SetCapsule(int userId, int itemId)
		{
			var visitor = GetVisitor(userId);
			if (visitor == null || visitor.model.hasCapsule)
			{
				logger.Debug("capsule {0} for {1} not taken", itemId, userId);
				return false;
			}
			visitor.model.hasCapsule = true;
			visitor.model.capsuleId = itemId;
			visitor.stateManager.Enter<VisitorHoldCapsule>();
			return true;
		}

		private static string NameOf(int userId, Visitor visitor)
		{
			if (visitor != null)
			{
				return visitor.model.name;
			}
			var self = Session.current.self;
			return self != null && self.id == userId ? self.name : string.Empty;
		}
	}
}
