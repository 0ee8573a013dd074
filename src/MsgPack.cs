/*
 * Converts between msgpack bytes and object trees by recursive descent. Read switches on the type
 * of the next token and builds nested lists and string-keyed dictionaries. Write tests the
 * object's runtime type in a fixed order and emits the matching msgpack format. Serialize writes
 * into a growable buffer and copies the bytes out after flushing.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MessagePack;

namespace President {
	/// <summary>
	/// msgpack bytes to and from the plain object tree: maps become Dictionary&lt;string, object&gt;,
	/// arrays List&lt;object&gt;, integers long, floats double, and str, bin, bool and nil string,
	/// byte[], bool and null. The managed coding uses the MessagePack package's reader and writer;
	/// DeserializeAsPureObject hands the buffer to the native unpacker.
	/// </summary>
	public static class MsgPack {

		public static object Deserialize(byte[] buffer) {
			var reader = new MessagePackReader(buffer);
			return Read(ref reader);
		}

		/// <summary>
		/// Only when NativePlugins.initialized; the caller disposes the result.
		/// </summary>
		public static NativePureObjectRoot DeserializeAsPureObject(byte[] buffer) {
			return new NativePureObjectRoot(buffer);
		}

		public static byte[] Serialize(object obj) {
			var buffer = new ArrayBufferWriter<byte>();
			var writer = new MessagePackWriter(buffer);
			Write(ref writer, obj);
			// Flush has to come before WrittenSpan is read, or the writer's last buffered bytes
			// are missing from the result.
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		static object Read(ref MessagePackReader reader) {
			switch (reader.NextMessagePackType) {
			case MessagePackType.Nil:
				reader.ReadNil();
				return null;
			case MessagePackType.Boolean:
				return reader.ReadBoolean();
			case MessagePackType.Integer:
				if (reader.NextCode == MessagePackCode.UInt64) {
					var u = reader.ReadUInt64();
					// uint64 values up to long.MaxValue become long, so callers mostly see long.
					// Larger values stay ulong; for example, 2^63 comes back as a ulong.
					return u <= long.MaxValue ? (object)(long)u : u;
				}
				return reader.ReadInt64();
			case MessagePackType.Float:
				return reader.ReadDouble();
			case MessagePackType.String:
				return reader.ReadString();
			case MessagePackType.Binary:
				// ReadBytes returns a nullable sequence over the input, and ToArray copies it into
				// a new array that does not depend on the buffer.
				return reader.ReadBytes().Value.ToArray();
			case MessagePackType.Array: {
				var count = reader.ReadArrayHeader();
				var list = new List<object>(count);
				for (var i = 0; i < count; i++) {
					list.Add(Read(ref reader));
				}
				return list;
			}
			case MessagePackType.Map: {
				var count = reader.ReadMapHeader();
				var dictionary = new Dictionary<string, object>(count);
				for (var i = 0; i < count; i++) {
					// Keys of any type become strings in the invariant culture; for example, the
					// integer key 1 becomes "1". If two keys give the same string, the later value
					// wins.
					var key = Convert.ToString(Read(ref reader), CultureInfo.InvariantCulture);
					dictionary[key] = Read(ref reader);
				}
				return dictionary;
			}
			case MessagePackType.Extension:
				// An extension's type code is dropped and only its data bytes are returned.
				return reader.ReadExtensionFormat().Data.ToArray();
			default:
				throw new InvalidOperationException("unknown msgpack code " + reader.NextCode);
			}
		}

		static void Write(ref MessagePackWriter writer, object obj) {
			if (obj == null) {
				writer.WriteNil();
				return;
			}
			var str = obj as string;
			if (str != null) {
				writer.Write(str);
				return;
			}
			// byte[] is tested before ICollection because an array is a collection too and would
			// otherwise be written as a msgpack array.
			var bytes = obj as byte[];
			if (bytes != null) {
				writer.Write(bytes);
				return;
			}
			if (obj is bool) {
				writer.Write((bool)obj);
				return;
			}
			if (obj is float) {
				// A float stays 32-bit on the wire, but Read always returns floats as double.
				writer.Write((float)obj);
				return;
			}
			if (obj is double) {
				writer.Write((double)obj);
				return;
			}
			if (obj is ulong) {
				writer.Write((ulong)obj);
				return;
			}
			if (obj is Enum) {
				// Enums are written by name, so Read gives them back as strings.
				writer.Write(obj.ToString());
				return;
			}
			if (obj is long || obj is int || obj is short || obj is sbyte || obj is byte || obj is ushort || obj is uint) {
				// Smaller integer types are widened to long, and the writer picks the shortest
				// encoding; for example, 5 takes one byte.
				writer.Write(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
				return;
			}
			// IDictionary is tested before ICollection because dictionaries are collections too.
			// Keys are written as invariant-culture strings, matching what Read produces.
			var dictionary = obj as IDictionary;
			if (dictionary != null) {
				writer.WriteMapHeader(dictionary.Count);
				foreach (DictionaryEntry kv in dictionary) {
					writer.Write(Convert.ToString(kv.Key, CultureInfo.InvariantCulture));
					Write(ref writer, kv.Value);
				}
				return;
			}
			var list = obj as ICollection;
			if (list != null) {
				writer.WriteArrayHeader(list.Count);
				foreach (var o in list) {
					Write(ref writer, o);
				}
				return;
			}
			throw new NotSupportedException("msgpack cannot hold a " + obj.GetType());
		}
	}
}
