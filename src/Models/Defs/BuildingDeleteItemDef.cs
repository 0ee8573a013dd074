/*
 * Describes one record tying a building to an item and a count that must not be empty, with an
 * optional second building. Records are filled key by key from a deserialization dictionary and
 * looked up per building through the building indexer. The extension method reports whether a
 * building has any such record.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models.Defs
{
    [StaticSerializable]
    public class BuildingDeleteItemDef : Def<BuildingDeleteItemDef>, IStaticSerializable, IBelongsToBuilding
    {
        [SerializableField("buildingId")]
        protected Def<BuildingDef>.Ref m_building;

        [SerializableField("itemId")]
        protected Def<ItemDef>.Ref m_item;

        [NotEmpty]
        [SerializableField("count")]
        protected XorInt m_count;

        /// <summary>
        /// Optional key: when it is absent or null this field stays null, which is why nextBuilding
        /// checks it before reading Value.
        /// </summary>
        [SerializableField("nextBuildingId"), Optional]
        protected Def<BuildingDef>.Ref m_nextBuilding;

        public BuildingDef building { get { return m_building.Value; } }

        public ItemDef item { get { return m_item.Value; } }

        public int count { get { return m_count; } }

        public BuildingDef nextBuilding { get { return m_nextBuilding != null ? m_nextBuilding.Value : null; } }

        public static IEnumerable<BuildingDeleteItemDef> GetBuilding(BuildingDef building)
        {
            return Indexer<BuildingIndexer>().Get<BuildingDeleteItemDef>(building);
        }

        private static DicKey __m_building = new DicKey("buildingId");
        private static DicKey __m_item = new DicKey("itemId");
        private static DicKey __m_count = new DicKey("count");
        private static DicKey __m_nextBuilding = new DicKey("nextBuildingId");
        private static DicKey __m_id = new DicKey("id");
        private static DicKey __m_compatibleVersion = new DicKey("v");
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot __root = null;
            // Each key is pushed, read and popped in turn so the dictionary is back at the record
            // level before the next key; a null node yields a null reference instead of an id.
            __root = dic.Push(__m_building); m_building = __root != null && !__root.isNull ? new Def<BuildingDef>.Ref(new XorInt(System.Convert.ToInt32(__root.intValue), ctx)) : null; dic.Pop();
            __root = dic.Push(__m_item); m_item = __root != null && !__root.isNull ? new Def<ItemDef>.Ref(new XorInt(System.Convert.ToInt32(__root.intValue), ctx)) : null; dic.Pop();
            __root = dic.Push(__m_count); m_count = new XorInt(__root.intValue, ctx); dic.Pop();
            // TryPush makes the dictionary itself the current node only when the key exists, so an
            // absent optional key leaves the field untouched.
            if(dic.TryPush(__m_nextBuilding)){__root = dic; m_nextBuilding = __root != null && !__root.isNull ? new Def<BuildingDef>.Ref(new XorInt(System.Convert.ToInt32(__root.intValue), ctx)) : null; dic.Pop();}
            __root = dic.Push(__m_id); m_id = new XorInt(__root.intValue, ctx); dic.Pop();
            if(dic.TryPush(__m_compatibleVersion)){__root = dic; m_compatibleVersion = new XorInt(__root.intValue, ctx); dic.Pop();}
        }
    }
    internal static class BuildingDeleteItemDefExtensions
    {
        public static bool NeedItem(this BuildingDef building)
        {
            // A null building returns false without querying the indexer, and Any stops at the
            // first matching record.
            return building != null && Enumerable.Any(BuildingDeleteItemDef.GetBuilding(building));
        }
    }
}
