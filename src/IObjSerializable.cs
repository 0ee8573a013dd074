/*
 * Turns an instance into an untyped object within a SerializationContext.
 */
using UnityEngine;

namespace President {
	public interface IObjSerializable {

		object Serialize(SerializationContext ctx);
	}
}
