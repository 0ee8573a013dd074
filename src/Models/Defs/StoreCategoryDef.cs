/*
 * Defines a store category with a translated name and a group reference. Deserialization copies
 * the serialized fields directly, and group resolves the reference on each read.
 */
namespace President.Models.Defs
{
    [StaticSerializable]
    public class StoreCategoryDef : Def<StoreCategoryDef>, IStaticSerializable
    {
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            ObjSerializer.DeserializeFields(ctx, this, dic);
        }

        [SerializableField("name")]
        protected TranslateModel m_name;

        [SerializableField("storeCategoryGroupId")]
        Def<StoreCategoryGroupDef>.Ref m_group;

        public string name { get { return this.m_name; } }

        public StoreCategoryGroupDef group { get { return this.m_group.Value; } }
    }
}
