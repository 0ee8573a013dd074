using President.Models;

namespace President.Networking
{
	/// <summary>
	/// A message one client sends to the others in its room, relayed by the server. data is the
	/// msgpack of its content; tag says what that content is.
	/// </summary>
	[SubClass(MsgType.USER)]
	public class UserMsg : Msg
	{
		/// <summary>
		/// data is a PresidentWeakAction (effects that need no sync, such as emotes).
		/// </summary>
		public const string TAG_WEAK_ACTION = "weak_action";

		[SerializableField("tag")]
		protected string m_tag;
		[SerializableField("data")]
		protected byte[] m_data;

		public UserMsg()
		{
		}

		public UserMsg(PresidentWeakAction action)
		{
			m_tag = TAG_WEAK_ACTION;
			m_data = Serializer.Serialize(action);
		}

		public string tag
		{
			get { return m_tag; }
		}

		public byte[] data
		{
			get { return m_data; }
		}
	}
}
