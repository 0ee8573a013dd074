namespace President.Networking
{
	/// <summary>
	/// Someone joined a room of the channel.
	/// </summary>
	public abstract class JoinMsg : Msg
	{
	}
}
