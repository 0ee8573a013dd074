/*
 * Wraps a list of StationModel for the object serializer. It writes and reads itself as a plain
 * list and can be enumerated, but it offers no way to add or remove stations.
 */
using System.Collections;
using System.Collections.Generic;

namespace President.Models
{
    /// <summary>
    /// The trains set on the user's stations, as the login hands them over.
    /// </summary>
    public class Stations : IEnumerable<StationModel>, IObjSerializable, IObjDeserializable
    {
        List<StationModel> m_stations = new List<StationModel>();

        public Stations()
        {
        }

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            return ObjSerializer.Serialize(m_stations, ctx);
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            // A null deserialization result becomes an empty list, so m_stations is never null
            // when enumerated.
            m_stations = ObjSerializer.Deserialize<List<StationModel>>(o, ctx) ?? new List<StationModel>();
        }

        public IEnumerator<StationModel> GetEnumerator()
        {
            return m_stations.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
