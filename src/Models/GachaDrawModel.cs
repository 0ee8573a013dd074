/*
 * Holds the result of a gacha draw: the drawn items, an optional main item, bonus rewards, a
 * present flag and an optional list of gachas for the next draw, each read from its serialized
 * key.
 */
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// ガチャ抽選結果モデル
    /// </summary>
    public class GachaDrawModel
    {
        /// <summary>
        /// The response key is "buildingGachaItem", although the property is named items.
        /// </summary>
        [SerializableField("buildingGachaItem")]
        protected List<GachaItemModel> m_items;
        
        [Optional]
        [SerializableField("mainItem")]
        protected GachaItemModel m_mainItem;
        
        /// <summary>
        /// Starts as an empty list, so bonus is non-null unless the serializer assigns null.
        /// </summary>
        [Optional]
        [SerializableField("bonus")]
        protected List<Reward> m_bonus = new List<Reward>();
        
        [SerializableField("isPresent")]
        protected bool m_isPresent;

        [Optional]
        [SerializableField("list", "次のガチャを回すのに必要なダイヤ数を見るためのリストModel")]
        protected GachaListModel m_list;
        
        public GachaDrawModel() { }
        public List<GachaItemModel> items { get { return m_items; } }
        public GachaItemModel mainItem { get { return m_mainItem; } }
        public List<Reward> bonus { get { return m_bonus; } }
        public bool isPresent { get { return m_isPresent; } }
        /// <summary>
        /// Capitalized, unlike the other properties of this class; may be null because the field is
        /// optional.
        /// </summary>
        public GachaListModel List { get { return m_list; } }
    }
}
