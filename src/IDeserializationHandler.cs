/*
 * Parameterless callback named for the end of deserialization; the Hash and List aliases are not
 * referenced.
 */
using System.Collections.Generic;
using Hash = System.Collections.Generic.Dictionary<string, object>;
using List = System.Collections.Generic.List<object>;

namespace President {
	public interface IDeserializationHandler {

		void OnDeserialize();
	}
}
