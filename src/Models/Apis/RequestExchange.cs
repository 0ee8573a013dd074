/*
 * Starts a request for one item: the ItemDef given at construction is reduced to its Ref and
 * posted as itemId, and the reply is a SocialExchangeInfoModel.
 */
using President.Models.Defs;
using President.Networking;

namespace President.Models.Apis
{
    /// <summary>
    /// Request model of /social/request-exchange
    /// 要求を開始します
    /// </summary>
    [EntryPoint("/social/request-exchange", "要求を開始します")]
    public class RequestExchange : Api<SocialExchangeInfoModel>
    {
        [PostParam("itemId", "要求するアイテムのID")]
        protected Def<ItemDef>.Ref m_item;

        public RequestExchange(ItemDef item)
        {
            m_item = item.Reference;
        }
    }
}
