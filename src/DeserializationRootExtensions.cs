namespace President {
	/// <summary>
	/// Reading the cursor's current node as a typed value, the way IObjDeserializable
	/// implementations call it.
	/// </summary>
	public static class DeserializationRootExtensions {

		public static T Deserialize<T>(this IDeserializationRoot root, SerializationContext ctx) {
			return ObjSerializer.Deserialize<T>(root, ctx);
		}
	}
}
