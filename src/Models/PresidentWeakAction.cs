/*
 * Base hierarchy for weak actions, serialized with an "action" string discriminator that selects
 * the subclass. Execute forwards to ExecuteImpl. The user-related subclass first skips any action
 * that arrives from the network for the session's own user. ToString yields the action's JSON
 * form.
 */
using Newtonsoft.Json;
using System;

namespace President.Models
{
	[SuperClass(typeof(WeakActionType), "action", SuperClassAttribute.Type.STRING)]
	public abstract class PresidentWeakAction
	{
		//## Public/Protected static properties
		protected static Logger logger = new Logger("waction");

		//## Functions
		public virtual void Execute(bool fromNetwork)
		{
			ExecuteImpl();
		}

		protected abstract void ExecuteImpl();

		public override string ToString()
		{
			return Serializer.jsonSerializer.Serialize(this);
		}
	}

	public abstract class UserRelatedWeakAction : PresidentWeakAction
	{
		//## Public serialized properties
		[SerializableField("userId")]
		protected Users.Ref m_user;

		//## Constructor / Destructor section
		public UserRelatedWeakAction()
		{
		}

		public UserRelatedWeakAction(UserModel user)
		{
			// Only the user reference is stored. The user property looks it up by id in the
			// current session on every access, so it can return a different model after the
			// session changes.
			m_user = user.Reference;
		}

		//## Public properties section
		public UserModel user { get { return Session.current.RetrieveUser(m_user.id); } }

		//## Functions
		public override void Execute(bool fromNetwork)
		{
			// The check applies only when fromNetwork is true, so a locally created action for the
			// same user still executes.
			if (fromNetwork && UserModelExteisions.IsSameUser(m_user, Session.current.user))
				return;			//サーバーから同userからのWeakActionを受信した際は何もしない

			base.Execute(fromNetwork);
		}
	}

	[SubClass(WeakActionType.NONE)]
	public class NoneWeakAction : PresidentWeakAction
	{
		//## Constructor / Destructor section
		public NoneWeakAction()
		{
		}

		/// <summary>
		/// Intentionally empty, so a NONE action is accepted and does nothing.
		/// </summary>
		protected override void ExecuteImpl()
		{ }
	}
}
