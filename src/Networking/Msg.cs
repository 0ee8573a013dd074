using System;

namespace President.Networking
{
	/// <summary>
	/// A message of the real-time channel (MsgStream). Its kind travels under "c" as the MsgType
	/// number and selects the subclass when the message is read; a message of another kind is a
	/// plain Msg.
	/// </summary>
	[SuperClass(typeof(MsgType), "c", SuperClassAttribute.Type.INT)]
	public class Msg
	{
		/// <summary>
		/// Runs action when this message is a T, and does nothing otherwise.
		/// </summary>
		public void Dispatch<T>(Action<T> action) where T : Msg
		{
			var msg = this as T;
			if (msg != null)
			{
				action(msg);
			}
		}
	}
}
