/*
 * Requests bet information for one multi area, posting its id as multiAreaId and reading the reply
 * as a BetMultiLoginModel.
 */
using President.Networking;

namespace President.Models.Apis
{
    /// <summary>
    /// Request model of /user-multi-areas/bet-info
    /// </summary>
    [EntryPoint("/user-multi-areas/bet-info")]
    public class ShowBetMulti : Api<BetMultiLoginModel>
    {
        [PostParam("multiAreaId")]
        int m_multiAreaId;

        public ShowBetMulti(int multiAreaId)
        {
            m_multiAreaId = multiAreaId;
        }
    }
}
