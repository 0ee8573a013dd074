/*
 * A single chat entry holding the sender reference, the text, a system flag and an optional time.
 */
namespace President.Models
{
	public class ChatMessage
	{
		[SerializableField("id")]
		public Users.Ref user;
		[SerializableField("message")]
		public string message;
		[SerializableField("system")]
		public bool system;
		[SerializableField("time"), TemporaryOptional]
		public System.DateTime time;
	}
}
