/*
 * Posts a hash string to /spa/refresh and expects a None response.
 */
using President.Models;
using President.Networking;

namespace President.Models.Apis
{
	[EntryPoint("/spa/refresh")]
	public class SpaRefresh : Api<None>
	{
		[PostParam("hash")]
		public string hash;
	}
}
