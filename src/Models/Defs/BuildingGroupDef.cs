/*
 * Maps a building to an integer group number read key by key from a deserialization dictionary;
 * GetGroup looks up a building's record through the group indexer and returns null when there is
 * none.
 */
namespace President.Models.Defs
{
    [StaticSerializable]
    public class BuildingGroupDef : Def<BuildingGroupDef>, IValidatable, IStaticSerializable
    {
        [SerializableField("buildingId")]
        protected Def<BuildingDef>.Ref m_building;

        [SerializableField("groupId")]
        protected XorInt m_group;

        public BuildingDef building { get { return m_building.Value; } }

        public int group { get { return m_group; } }

        private static DicKey __m_building = new DicKey("buildingId");
        private static DicKey __m_group = new DicKey("groupId");
        private static DicKey __m_id = new DicKey("id");
        private static DicKey __m_compatibleVersion = new DicKey("v");
        /// <summary>
        /// Explicit Validate adds no checks of its own.
        /// </summary>
        void IValidatable.Validate()
        {
        }
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot __root = null;
            // A null node leaves the building reference null; group and id are read without that
            // check.
            __root = dic.Push(__m_building); m_building = __root != null && !__root.isNull ? new Def<BuildingDef>.Ref(new XorInt(System.Convert.ToInt32(__root.intValue), ctx)) : null; dic.Pop();
            __root = dic.Push(__m_group); m_group = new XorInt(__root.intValue, ctx); dic.Pop();
            __root = dic.Push(__m_id); m_id = new XorInt(__root.intValue, ctx); dic.Pop();
            // The version key is optional and only assigned when present.
            if(dic.TryPush(__m_compatibleVersion)){__root = dic; m_compatibleVersion = new XorInt(__root.intValue, ctx); dic.Pop();}
        }
    }

    static class BuildingGroupDefExtensions
    {
        public static int? GetGroup(this IHasBuildingDef building)
        {
            var info = Def<BuildingGroupDef>.Indexer<BuildingGroupIndexer>().GetGroup(building);
            // A nullable result keeps "no group record" distinct from a real group 0.
            return info != null ? new int?(info.group) : null;
        }
    }
}
