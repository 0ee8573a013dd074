/*
 * Posts a count to /spa/collect and receives a model whose rewards property exposes the
 * deserialized reward list.
 */
using System.Collections.Generic;
using President.Models;
using President.Networking;

namespace President.Models.Apis
{
	[EntryPoint("/spa/collect")]
	public class SpaCollect : Api<SpaCollectResponseModel>
	{
		[PostParam("count")]
		public long count;
	}

	public class SpaCollectResponseModel
	{
		[SerializableField ("rewards")]
		protected List<Reward> m_rewards;

		/// <summary>
		/// Returns the field's list reference, so callers and the model share one instance.
		/// </summary>
		public List<Reward> rewards {
			get {
				return m_rewards;
			}
		}
	}
}
