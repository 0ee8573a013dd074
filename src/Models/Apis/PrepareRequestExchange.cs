/*
 * Requests what the player may ask for, with nothing posted, and reads back a polymorphic result.
 * The Result base is tagged so that the reply's type field, read as a string, picks a subclass
 * through ResultType. ItemsResult is bound to ITEMS and hands out its deserialized item list
 * through GetRequestableItems.
 */
using System.Collections.Generic;
using President.Models.Defs;
using President.Networking;

namespace President.Models.Apis
{
    /// <summary>
    /// Request model of /social/prepare-request-exchange
    /// 自分が要求を開始するため、要求できるアイテム一覧(またはアイテムを生成する建物一覧)を取得します
    /// </summary>
    [EntryPoint("/social/prepare-request-exchange", "自分が要求を開始するため、要求できるアイテム一覧(またはアイテムを生成する建物一覧)を取得します")]
	public class PrepareRequestExchange : Api<PrepareRequestExchange.Result>
    {
        public enum ResultType
        {
            /// <summary>
            /// 建物一覧だった場合
            /// </summary>
            BUILDINGS,
            /// <summary>
            /// アイテム一覧だった場合
            /// </summary>
            ITEMS
        }
        /// <summary>
        /// The string in the type field is matched against ResultType names, for example "ITEMS"
        /// resolves to ItemsResult.
        /// </summary>
        [SuperClass(typeof(ResultType), "type", SuperClassAttribute.Type.STRING)]
        public abstract class Result
        {
            /// <summary>
            /// 確定した要求できるアイテム一覧をReadOnlyにして返します
            /// </summary>
            /// <returns></returns>
            public abstract IEnumerable<ItemModel> GetRequestableItems();
        }

        [SubClass(ResultType.ITEMS)]
        public class ItemsResult : Result
        {
            [SerializableField("items", "要求できるアイテムの一覧")]
            protected List<ItemModel> m_items;

            public override IEnumerable<ItemModel> GetRequestableItems()
            {
                // Returns the stored list as it is, so an unset m_items gives null rather than an
                // empty sequence.
                return m_items;
            }
        }
    }
}
