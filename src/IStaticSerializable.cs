/*
 * Its Deserialize signature matches IObjDeserializable's, so a single public method can implement
 * both interfaces.
 */
namespace President {
	public interface IStaticSerializable {

		void Deserialize(SerializationContext ctx, IDeserializationRoot o);
	}
}
