using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Makes a surprise (gold vein) appear in the player's city after timer seconds (tutorial).
	/// </summary>
	[EntryPoint("/surprise/create")]
	public class CreateSurprise : Api<SurpriseModel>
	{
		[PostParam("timer")]
		protected int m_timer;

		public CreateSurprise(int timer)
		{
			m_timer = timer;
		}
	}
}
