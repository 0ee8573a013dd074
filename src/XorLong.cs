using System;

namespace President {
	/// <summary>
	/// A long kept XOR-masked in memory, like XorInt. It reads and writes itself as a plain number.
	/// </summary>
	public struct XorLong : IEquatable<XorLong>, IComparable<XorLong>, IComparable, IObjSerializable, IObjDeserializable {

		long m_masked;
		long m_key;

		public XorLong(long value) {
			m_key = NewKey();
			m_masked = value ^ m_key;
		}

		public long value { get { return m_masked ^ m_key; } }

		public static implicit operator long(XorLong x) {
			return x.value;
		}

		public static implicit operator XorLong(long value) {
			return new XorLong(value);
		}

		public static implicit operator XorLong(XorInt value) {
			return new XorLong(value);
		}

		object IObjSerializable.Serialize(SerializationContext ctx) {
			return value;
		}

		void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o) {
			var v = o.isNull ? 0L : o.longValue;
			m_key = ctx != null ? ((long)ctx.xorKey << 32) ^ (uint)ctx.xorKey : NewKey();
			m_masked = v ^ m_key;
		}

		public bool Equals(XorLong other) {
			return value == other.value;
		}

		public override bool Equals(object obj) {
			return obj is XorLong && Equals((XorLong)obj);
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}

		public int CompareTo(XorLong other) {
			return value.CompareTo(other.value);
		}

		int IComparable.CompareTo(object obj) {
			return value.CompareTo(((XorLong)obj).value);
		}

		public override string ToString() {
			return value.ToString();
		}

		public string ToString(string format) {
			return value.ToString(format);
		}

		static long NewKey() {
			return ((long)XorInt.NewKey() << 32) ^ (uint)XorInt.NewKey();
		}
	}
}
