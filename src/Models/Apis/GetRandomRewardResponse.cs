namespace President.Models.Apis
{
	/// <summary>
	/// Answer of /active-skill-multi/get-random-item (GetRandomItemMulti): the rewards drawn, read
	/// like any reward answer.
	/// </summary>
	public class GetRandomRewardResponse : RewardResponseModel
	{
	}
}
