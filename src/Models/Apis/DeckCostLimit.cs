using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The deck cost limit of the player, with their buildings in other areas and in stock that
	/// may go into a deck. m_hashList names the buildings the decks hold.
	/// </summary>
	[EntryPoint("/decks/cost-limit")]
	public class DeckCostLimit : Api<DeckCostLimitModel>
	{
		[PostParam("hashList")]
		public List<string> m_hashList;
	}
}
