/*
 * Holds one reward as an item entry plus a reward kind and an optional building reference, filled
 * either by one of the constructors or from a serialized dictionary. Deserialize reads the keys in
 * a fixed order: rewardType and count must be present, while buildingId, itemId and expire are
 * read only when present. Each Push or successful TryPush is followed by a Pop to return to the
 * parent dictionary. Integer values are wrapped in XorInt using the serialization context.
 */
using System;
using President.Models.Defs;

namespace President.Models
{
    [StaticSerializable]
    public class RewardModel : ItemModel, IStaticSerializable
    {
        [SerializableField("rewardType")]
        protected XorInt m_rewardType;

        [SerializableField("buildingId")]
        [Optional]
        protected BuildingDef.Ref m_buildingId;

        public RewardModel()
        {
        }

        public RewardModel(ItemDef item, int count) :
            base(item.Reference, count)
        {
            m_rewardType = (int)RewardType.ITEM;
        }

        /// <summary>
        /// Leaves both the item reference and the building reference unset; only the kind and count
        /// are stored.
        /// </summary>
        public RewardModel(RewardType rewardType, int count)
        {
            m_rewardType = (int)rewardType;
            m_count = count;
        }

        public RewardModel(BuildingDef building, int count)
        {
            m_rewardType = (int)RewardType.BUILDING;
            m_count = count;
            m_buildingId = building.Reference;
        }

        private static DicKey __m_rewardType = new DicKey("rewardType");
        private static DicKey __m_buildingId = new DicKey("buildingId");
        private static DicKey __m_item       = new DicKey("itemId");
        private static DicKey __m_count      = new DicKey("count");
        private static DicKey __m_expire     = new DicKey("expire");
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot _item = null;
            _item = dic.Push(__m_rewardType);
            m_rewardType = new XorInt(_item.intValue, ctx);
            dic.Pop();

            // On success TryPush enters the key, so dic itself now points at the value; that is
            // why Pop runs only inside the branch.
            if (dic.TryPush(__m_buildingId))
            {
                _item = dic;
                m_buildingId = (_item == null || _item.isNull ? null : new BuildingDef.Ref(new XorInt(Convert.ToInt32(_item.intValue), ctx)));
                dic.Pop();
            }
            if (dic.TryPush(__m_item))
            {
                _item = dic;
                m_item = (_item == null || _item.isNull ? null : new ItemDef.Ref(new XorInt(Convert.ToInt32(_item.intValue), ctx)));
                dic.Pop();
            }
            _item = dic.Push(__m_count);
            m_count = new XorInt(_item.intValue, ctx);
            dic.Pop();

            if (dic.TryPush(__m_expire))
            {
                _item = dic;
                m_expire = (DateTime)ObjSerializer.DeserializeDateTime(ctx, typeof(DateTime), _item);
                dic.Pop();
            }
        }

        public int rewardType
        {
            // Converts the stored XorInt to a plain int, which matches a RewardType value cast to
            // int.
            get { return m_rewardType; }
        }

        public BuildingDef building
        {
            get
            {
                return m_buildingId.Value;
            }
        }
    }
}
