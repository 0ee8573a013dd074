/*
 * Request to the /restaurant/index endpoint that posts a battle target id and a battle item id,
 * and is answered with a BattleResponseModel.
 */
using President.Models;
using President.Networking;

namespace President.Models.Apis
{
	/**
	 * 飲食店予約API
	 */
	[EntryPoint("/restaurant/index")]
	public class Restaurant : Api<BattleResponseModel>
	{
		[PostParam("battleTargetId")]
		public int battleTargetId;

		[PostParam("battleItemId")]
		public int battleItemId;
	}
}
