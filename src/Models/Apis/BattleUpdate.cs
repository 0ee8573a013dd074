/*
 * Request to the battle targets-redraw entry point, posting only an event id.
 */
using President.Networking;

namespace President.Models.Apis
{
	//
	//バトルターゲット更新
	//
	[EntryPoint("/battle/targets-redraw")]
	public class BattleUpdate : Api<BattleUpdateResponseModel>
	{
		[PostParam("eventId")]
		public int eventId;
	}
}
