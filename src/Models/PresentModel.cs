using UnityEngine;
using System;
using President.Models.Defs;
#if cs
#else //if cs
#endif //if cs

namespace President.Models
{
    /// <summary>
    /// プレゼントの押収や入手などを表現するmodel
    /// </summary>
    public class PresentModel : ModelBase, IHasHash
    {
        /// <summary>
        /// プレゼントのID
        /// </summary>
        [SerializableField("id")]
        private XorInt m_id;

        /// <summary>
        /// プレゼントの名前
        /// </summary>
        [SerializableField("description")]
        private string m_description;

        /// <summary>
        /// プレゼントとして送られるモデル情報
        /// </summary>
        [SerializableField("item")]
        protected Present m_item;

        /// <summary>
        /// プレゼントが生成された時間
        /// </summary>
        [SerializableField("createdAt")]
        private DateTime m_createdAt;

        /// <summary>
        /// プレゼントのID
        /// </summary>
        public int id { get { return m_id; } }

        /// <summary>
        /// プレゼントの名前
        /// </summary>
        public string description { get { return m_description; } }

        /// <summary>
        /// プレゼントとして送られるモデル情報
        /// </summary>
        public Present item {get { return m_item; }}

        /// <summary>
        /// プレゼントが生成された時間
        /// </summary>
        public DateTime createdAt { get { return m_createdAt; } }
    }

    /// <summary>
    /// nonのプレゼントを表現
    /// </summary>
    [SubClass(PresentType.NONE)]
    public class NonePresent : IdPresent
    {
        public override string name
        {
            get { return String.Empty; }
        }
        public override SpriteRepresentation icon
        {
            get { return null; }
        }
    }

    /// <summary>
    /// 建物のプレゼントを表現
    /// </summary>
    [SubClass(PresentType.BUILDING)]
    public class BuildingPresent : IdPresent
    {
        /// <summary>
        /// プレゼント建物のdefを所得
        /// </summary>
        public BuildingParameterDef building { get { return BuildingParameterDef.Get(this.id); } }
        public override string name
        {
            get { return building.building.name; }
        }
        public override SpriteRepresentation icon
        {
            get { return building.building.icon; }
        }
    }

    /// <summary>
    /// アイテムのプレゼントを表現
    /// </summary>
    [SubClass(PresentType.ITEM)]
    public class ItemPresent : IdPresent
    {
        /// <summary>
        /// プレゼントアイテムのdefを所得
        /// </summary>
        public ItemDef item { get { return ItemDef.Get(this.id); } }
        public override string name
        {
            get { return item.name; }
        }
        public override SpriteRepresentation icon
        {
            get { return item.icon; }
        }
    }

    /// <summary>
    /// コインのプレゼントを表現
    /// </summary>
    [SubClass(PresentType.COIN)]
    public class CoinPresent : Present
    {
        public override string name
        {
            get { return GameString.GetString(Message.Common_msg.COIN); }
        }
        public override SpriteRepresentation icon
        {
            get { return SpriteRepresentation.UI("CB_UI_Icon_Coin02_A_001"); }
        }
    }
}
