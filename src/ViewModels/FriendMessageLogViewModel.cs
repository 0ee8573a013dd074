using System.Collections.Generic;
using System.Linq;
using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// The chat log of a visit or a match: the messages (oldest first), the "... is typing"
	/// placeholders, whether the log tab is open and how many messages came while it was closed.
	/// Update takes the messages a model brings and empties it, so a model read every frame adds
	/// each message once.
	/// </summary>
	public class FriendMessageLogViewModel : ViewModel
	{
		private List<FriendMessageModel> m_messages = new List<FriendMessageModel>();

		public CommandWithArg OnTapIcon = (arg) => { };
		public Command OnOpenTab;
		public Command OnCloseTab;

		public FriendMessageLogViewModel()
		{
			OnOpenTab = () =>
			{
				isOpened = true;
				unreadMessageCount = 0;
				foreach (var message in m_messages)
				{
					message.isRead = true;
				}
				SetDirty();
			};
			OnCloseTab = () =>
			{
				isOpened = false;
				SetDirty();
			};
		}

		public FriendMessageLogViewModel(IEnumerable<ChatMessage> messages) : this()
		{
			foreach (var message in messages)
			{
				var user = message.user != null ? message.user.GetValue(Session.current) : null;
				var self = user != null && Session.current.self != null && user.id == Session.current.self.id;
				m_messages.Add(new FriendMessageModel(user != null ? user.name : string.Empty, message.message, self, null, false, message.system) { isRead = true });
			}
		}

		public IEnumerable<FriendMessageModel> messages { get { return m_messages; } }

		public bool isOpened { get; private set; }

		public int unreadMessageCount { get; private set; }

		public void Update(FriendSocialModel model)
		{
			if (model == null || model.messages == null || model.messages.Count == 0)
			{
				return;
			}
			// The model keeps its newest message first.
			var arrived = model.messages.AsEnumerable().Reverse().ToList();
			model.messages.Clear();
			foreach (var message in arrived)
			{
				message.isRead = isOpened;
				m_messages.Add(message);
				if (!isOpened)
				{
					unreadMessageCount++;
				}
			}
			SetDirty();
		}

		public void AppendPlaceholder(FriendMessageModel placeholder)
		{
			m_messages.Add(placeholder);
			SetDirty();
		}

		/// <summary>
		/// Removes the typing placeholders of that user.
		/// </summary>
		public void RemovePlaceholder(int userId)
		{
			if (m_messages.RemoveAll(m => m.isPlaceholder && m.visitor != null && m.visitor.model != null && m.visitor.model.id == userId) > 0)
			{
				SetDirty();
			}
		}

		/// <summary>
		/// Removes the placeholders whose visitor has left.
		/// </summary>
		public void CleanUpPlaceholder()
		{
			if (m_messages.RemoveAll(m => m.isPlaceholder && m.visitor == null) > 0)
			{
				SetDirty();
			}
		}

		public void Clear()
		{
			m_messages.Clear();
			unreadMessageCount = 0;
			SetDirty();
		}
	}
}
