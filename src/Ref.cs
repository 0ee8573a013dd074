/*
 * Wraps an integer id held as an XorInt. It serializes as a plain int and deserializes back into
 * an XorInt built with the serialization context.
 */
using System;


namespace President
{
    public class Ref : IValidatable, IObjSerializable, IObjDeserializable
    {
        protected XorInt m_id;

        public Ref() { }

        public Ref(int id)
        {
            m_id = id;
        }

        public Ref(XorInt id)
        {
            m_id = id;
        }

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            return (int)m_id;
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            // A null value leaves m_id unchanged. Otherwise rawValue is converted to int, so a
            // stored long or numeric string is also accepted.
            if (o.isNull) return;
            m_id = new XorInt((int)Convert.ChangeType(o.rawValue, typeof(int)), ctx);
        }

        public int id { get { return m_id; } }

        public XorInt rawId { get { return m_id; } }

        public static object GetSchema() { return typeof(int); }
        public virtual void Validate() { }
    }
}
