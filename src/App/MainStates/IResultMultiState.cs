namespace President.App.MainStates
{
	/// <summary>
	/// Marks the states that show a multiplayer result; GameUI keeps the chat window visible while
	/// one of them is current.
	/// </summary>
	public interface IResultMultiState
	{
	}
}
