/*
 * Describes a store entry that sells one item model, and optionally a bundle of more item models,
 * with an optional display name and icon that fall back to the main item's own. Deserialize fills
 * this class's fields and also the inherited store fields (category, required level, coin, point,
 * gold, web info, sale start, id and version) from a serialized dictionary node. Required keys are
 * read with Push and optional keys with TryPush. Each read is paired with a Pop so the node
 * returns to the parent dictionary before the next key. The name and icon properties resolve the
 * fallbacks each time they are read.
 */
namespace President.Models.Defs
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    [StaticSerializable]
    public class StoreItemDef : StoreDef<StoreItemDef>, IStaticSerializable,
        IHasConsumeItem
    {
        /// <summary>
        /// Required key: Deserialize reads it with Push, and name and icon read through it when no
        /// override is set.
        /// </summary>
        [SerializableField("item")]
        protected President.Models.ItemModel m_item;
        [SerializableField("name")]
        [Optional]
        protected string m_name;
        [Optional, SerializableField("icon")]
        protected string m_icon;
        /// <summary>
        /// Starts as an empty list, so a missing "items" key leaves it empty, while an explicit
        /// null in the data replaces it with null.
        /// </summary>
        [SerializableField("items")]
        [Optional]
        protected List<President.Models.ItemModel> m_items = new List<President.Models.ItemModel>();

        public StoreItemDef()
        {
        }

        /// <summary>
        /// Each key string must match the serialized field name, and two keys differ from the field
        /// names: "storeCategoryId" for category and "levelId" for required level.
        /// </summary>
        private static President.DicKey __m_item = new President.DicKey("item");
        private static President.DicKey __m_name = new President.DicKey("name");
        private static President.DicKey __m_icon = new President.DicKey("icon");
        private static President.DicKey __m_items = new President.DicKey("items");
        private static President.DicKey __m_category = new President.DicKey("storeCategoryId");
        private static President.DicKey __m_requiredLevel = new President.DicKey("levelId");
        private static President.DicKey __m_coin = new President.DicKey("coin");
        private static President.DicKey __m_point = new President.DicKey("point");
        private static President.DicKey __m_gold = new President.DicKey("gold");
        private static President.DicKey __m_webInfoUrl = new President.DicKey("webInfoUrl");
        private static President.DicKey __m_webInfoImage = new President.DicKey("webInfoImage");
        private static President.DicKey __m_saleStartAt = new President.DicKey("saleStartAt");
        private static President.DicKey __m_id = new President.DicKey("id");
        private static President.DicKey __m_compatibleVersion = new President.DicKey("v");
        void President.IStaticSerializable.Deserialize(President.SerializationContext ctx, President.IDeserializationRoot dic)
        {
            President.IDeserializationRoot node = null;
            // For a required key, Push returns the child node to read, and Pop restores the parent
            // before the next key.
            node = dic.Push(__m_item);
            m_item = (President.Models.ItemModel)President.ObjSerializer.DeserializeIStaticSerializable(ctx, typeof(President.Models.ItemModel), node);
            dic.Pop();
            // For an optional key, TryPush moves dic itself onto the child when the key exists, so
            // node is simply dic. When the key is absent the field keeps its current value and no
            // Pop runs.
            if (dic.TryPush(__m_name))
            {
                node = dic;
                // A string node is taken directly, and any other node shape goes through the
                // general deserializer and is cast.
                m_name = node.isString ? node.stringValue : (string)President.ObjSerializer.DeserializeImpl(ctx, typeof(string), node);
                dic.Pop();
            }

            if (dic.TryPush(__m_icon))
            {
                node = dic;
                m_icon = node.isString ? node.stringValue : (string)President.ObjSerializer.DeserializeImpl(ctx, typeof(string), node);
                dic.Pop();
            }

            if (dic.TryPush(__m_items))
            {
                node = dic;
                var listNode = node;
                if (listNode.isNull)
                {
                    m_items = null;
                }
                else
                {
                    // The list is sized from listCount. Each element is pushed by index,
                    // deserialized as an ItemModel, popped and appended, so the order matches the
                    // source list.
                    int itemCount = listNode.listCount;
                    m_items = new List<President.Models.ItemModel>(itemCount);
                    for (int i = 0; i < itemCount; i++)
                    {
                        listNode.Push(i);
                        var element = (President.Models.ItemModel)President
                                .ObjSerializer.DeserializeIStaticSerializable(ctx, typeof(President
                                    .Models.ItemModel), listNode);
                        listNode.Pop();
                        m_items.Add(element);
                    }
                }

                dic.Pop();
            }

            node = dic.Push(__m_category);
            // A missing or null node gives a null reference instead of a Ref, so the category can
            // be absent.
            m_category = (node != null && !node.isNull) ? new Def<StoreCategoryDef>.Ref(new President.XorInt(System.Convert.ToInt32(node.intValue), ctx)) : null;
            dic.Pop();
            node = dic.Push(__m_requiredLevel);
            m_requiredLevel = (node != null && !node.isNull) ? new Def<LevelDef>.Ref(new President.XorInt(System.Convert.ToInt32(node.intValue), ctx)) : null;
            dic.Pop();
            node = dic.Push(__m_coin);
            // Coin and point are required and wrapped in XorInt with the context, while gold below
            // is optional.
            m_coin = new President.XorInt(node.intValue, ctx);
            dic.Pop();
            node = dic.Push(__m_point);
            m_point = new President.XorInt(node.intValue, ctx);
            dic.Pop();
            if (dic.TryPush(__m_gold))
            {
                node = dic;
                m_gold = new President.XorInt(node.intValue, ctx);
                dic.Pop();
            }

            if (dic.TryPush(__m_webInfoUrl))
            {
                node = dic;
                m_webInfoUrl = node.isString ? node.stringValue : (string)President.ObjSerializer.DeserializeImpl(ctx, typeof(string), node);
                dic.Pop();
            }

            if (dic.TryPush(__m_webInfoImage))
            {
                node = dic;
                m_webInfoImage = node.isString ? node.stringValue : (string)President.ObjSerializer.DeserializeImpl(ctx, typeof(string), node);
                dic.Pop();
            }

            if (dic.TryPush(__m_saleStartAt))
            {
                node = dic;
                m_saleStartAt = node.isString ? node.stringValue : (string)President.ObjSerializer.DeserializeImpl(ctx, typeof(string), node);
                dic.Pop();
            }

            node = dic.Push(__m_id);
            m_id = new President.XorInt(node.intValue, ctx);
            dic.Pop();
            // Version key "v" is optional, and when it is absent m_compatibleVersion keeps its
            // prior value.
            if (dic.TryPush(__m_compatibleVersion))
            {
                node = dic;
                m_compatibleVersion = new President.XorInt(node.intValue, ctx);
                dic.Pop();
            }
        }

        public President.Models.ItemModel item
        {
            get
            {
                return this.m_item;
            }
        }

        public override string name
        {
            get
            {
                // Falls back to the wrapped item's name when the override is null or an empty
                // string.
                return (string.IsNullOrEmpty(this.m_name)) ? (this.item.item.name) : this.m_name;
            }
        }

        public override SpriteRepresentation icon
        {
            get
            {
                // A non-empty icon string becomes an item sprite through
                // SpriteRepresentation.Item, and otherwise the wrapped item's own icon is used.
                return string.IsNullOrEmpty(this.m_icon) ? (this.item.item.icon) : (SpriteRepresentation.Item(this.m_icon));
            }
        }

        public override List<President.Models.ItemModel> items
        {
            get
            {
                // Null when the data held an explicit null for "items", and otherwise a list that
                // may be empty.
                return this.m_items;
            }
        }
    }
}
