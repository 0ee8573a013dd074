using System;

namespace President {
	/// <summary>
	/// Entry to the two wire formats. Byte buffers are msgpack; text goes through jsonSerializer.
	/// </summary>
	public static class Serializer {

		public static readonly JSONSerializer jsonSerializer = new JSONSerializer();
		public static readonly MsgPackSerializer msgPackSerializer = new MsgPackSerializer();

		public static T Deserialize<T>(byte[] buffer) {
			return msgPackSerializer.Deserialize<T>(buffer);
		}

		public static object Deserialize(Type type, byte[] buffer) {
			return msgPackSerializer.Deserialize(type, buffer);
		}

		public static byte[] Serialize(object obj) {
			return msgPackSerializer.Serialize(obj);
		}
	}
}
