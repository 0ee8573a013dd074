/*
 * Builds a request with no constructor arguments whose only posted value is a facebookIds list,
 * already holding one placeholder entry; the reply is a SocialExchangeInfoModel.
 */
using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
    /// <summary>
    /// Request model of /social/exchange
    /// 要求の一覧を表示します
    /// </summary>
    [EntryPoint("/social/exchange", "要求の一覧を表示します")]
    public class Exchange : Api<SocialExchangeInfoModel>
    {
        [PostParam("facebookIds")]
        protected List<string> m_facebookIds = new List<string> {"testid"}; // サーバー側でnullチェックをしない仕様だったので適当に値を入れておく

        public Exchange()
        {
            
        }
    }
}
