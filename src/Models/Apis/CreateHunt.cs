using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Starts a hunt of the given kind in the player's city (tutorial); the answer is the hunt.
	/// </summary>
	[EntryPoint("/hunt/create")]
	public class CreateHunt : Api<HuntingModel>
	{
		[PostParam("huntId")]
		protected int m_huntId;

		public CreateHunt(int huntId)
		{
			m_huntId = huntId;
		}
	}
}
