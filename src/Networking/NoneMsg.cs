namespace President.Networking
{
	/// <summary>
	/// A message without content (kind NONE).
	/// </summary>
	[SubClass(MsgType.NONE)]
	public class NoneMsg : Msg
	{
	}
}
