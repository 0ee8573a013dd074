namespace President.Models.Apis
{
	/// <summary>
	/// Answer of /battle/targets-redraw (BattleUpdate). Nothing reads a field of it.
	/// </summary>
	public class BattleUpdateResponseModel
	{
	}
}
