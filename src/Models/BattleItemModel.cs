using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// An item the player can use in a battle or restaurant event: what it costs, and the
    /// attacker it sends when it sends one.
    /// </summary>
    public class BattleItemModel
    {
        [SerializableField("id")]
        protected XorInt m_id;

        [SerializableField("name", "表示名")]
        protected TranslateModel m_name;

        [SerializableField("item", "使うアイテム")]
        protected ItemModel m_item;

        [SerializableField("attackerId", "出撃するアタッカー"), Optional]
        protected Def<AttackerDef>.Ref m_attacker;

        public int id { get { return m_id; } }

        public string name { get { return m_name; } }

        public ItemModel item { get { return m_item; } }

        /// <summary>
        /// Null for an item that is simply served.
        /// </summary>
        public AttackerDef attacker { get { return m_attacker == null ? null : m_attacker.Value; } }
    }
}
