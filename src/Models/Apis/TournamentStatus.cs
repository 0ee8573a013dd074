namespace President.Models.Apis
{
	/// <summary>
	/// A tournament's status as the multi APIs report it (registered with the static serializer;
	/// no API answer uses it in this client).
	/// </summary>
	public class TournamentStatus
	{
	}
}
