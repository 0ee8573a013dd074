/*
 * Marks a serializable post parameter; its name property returns the field name given to either
 * constructor.
 */
namespace President.Networking
{
    public class PostParamAttribute : SerializableFieldAttribute, IHasDescriptionAttribute
    {
        public string name
        {
            get { return fieldName; }
        }

        public PostParamAttribute(string name) : base(name) { }
        public PostParamAttribute(string name, string description) : base(name, description) { }
    }
}
