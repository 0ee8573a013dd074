using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis.MultiPlay
{
	/// <summary>
	/// Ends a free-for-all battle with the players' final areas; the answer is the result.
	/// </summary>
	[EntryPoint("/multi-plays/finish")]
	public class Finish : Api<FinishModel>
	{
		[PostParam("results")]
		protected List<AreaModel> m_results;

		public Finish(List<AreaModel> results)
		{
			m_results = results;
		}
	}
}
