using System;

namespace President {
	/// <summary>
	/// A float kept XOR-masked in memory (its bits are masked), like XorInt. It converts to and
	/// from float implicitly and is read and written as a plain number.
	/// </summary>
	public struct XorFloat : IEquatable<XorFloat>, IComparable<XorFloat>, IComparable {

		readonly int m_masked;
		readonly int m_key;

		public XorFloat(float value) {
			m_key = XorInt.NewKey();
			m_masked = BitConverter.SingleToInt32Bits(value) ^ m_key;
		}

		public XorFloat(float value, SerializationContext ctx) {
			m_key = ctx != null ? ctx.xorKey : XorInt.NewKey();
			m_masked = BitConverter.SingleToInt32Bits(value) ^ m_key;
		}

		float value { get { return BitConverter.Int32BitsToSingle(m_masked ^ m_key); } }

		public static implicit operator float(XorFloat x) {
			return x.value;
		}

		public static implicit operator XorFloat(float value) {
			return new XorFloat(value);
		}

		public bool Equals(XorFloat other) {
			return value == other.value;
		}

		public override bool Equals(object obj) {
			return obj is XorFloat && Equals((XorFloat)obj);
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}

		public int CompareTo(XorFloat other) {
			return value.CompareTo(other.value);
		}

		int IComparable.CompareTo(object obj) {
			return value.CompareTo(((XorFloat)obj).value);
		}

		public override string ToString() {
			return value.ToString();
		}

		public string ToString(string format) {
			return value.ToString(format);
		}
	}
}
