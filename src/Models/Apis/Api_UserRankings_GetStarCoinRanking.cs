
/*
 * Three requests with no parameters. The current and the previous star-coin ranking share
 * StarCoinRankingResponseModel, so both replies are parsed the same way. The third request fetches
 * ranking rewards into StarCoinRankingRewardResponseModel.
 */
using UnityEngine;

using President.Networking;


namespace President.Models.Apis
{
    /// <summary>
    /// ランキングAPI.
    /// </summary>
    [EntryPoint("/user-rankings/point")]
    public class StarCoinRanking : Api<StarCoinRankingResponseModel>
    {
        public StarCoinRanking()
        {
        }
    }

    /// <summary>
    /// 前回ランキングAPI.
    /// </summary>
    [EntryPoint("/user-rankings/last-point")]
    public class StarCoinLastRanking : Api<StarCoinRankingResponseModel>
    {
        public StarCoinLastRanking()
        {
        }
    }
    [EntryPoint("/user-ranking-rewards/point")]
    public class StarCoinRankingReward : Api<StarCoinRankingRewardResponseModel>
    {
        public StarCoinRankingReward()
        {
        }
    }
}
