/*
 * Deserializes an instance from an IDeserializationRoot within a SerializationContext.
 */
namespace President {
	public interface IObjDeserializable {

		void Deserialize(SerializationContext ctx, IDeserializationRoot o);
	}
}
