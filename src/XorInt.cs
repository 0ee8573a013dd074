using System;
using System.Threading;

namespace President {
	/// <summary>
	/// An int kept XOR-masked in memory, so the plain number is not found by scanning memory. The
	/// key comes from the SerializationContext that read it, or is drawn for the instance. It
	/// converts to and from int implicitly and is read and written as a plain number.
	/// </summary>
	public struct XorInt : IEquatable<XorInt>, IComparable<XorInt>, IComparable {

		readonly int m_masked;
		readonly int m_key;

		public XorInt(int value) {
			m_key = NewKey();
			m_masked = value ^ m_key;
		}

		public XorInt(int value, SerializationContext ctx) {
			m_key = ctx != null ? ctx.xorKey : NewKey();
			m_masked = value ^ m_key;
		}

		public int value { get { return m_masked ^ m_key; } }

		public static implicit operator int(XorInt x) {
			return x.value;
		}

		public static implicit operator XorInt(int value) {
			return new XorInt(value);
		}

		public bool Equals(XorInt other) {
			return value == other.value;
		}

		public override bool Equals(object obj) {
			return obj is XorInt && Equals((XorInt)obj);
		}

		public override int GetHashCode() {
			return value.GetHashCode();
		}

		public int CompareTo(XorInt other) {
			return value.CompareTo(other.value);
		}

		int IComparable.CompareTo(object obj) {
			return value.CompareTo(((XorInt)obj).value);
		}

		public override string ToString() {
			return value.ToString();
		}

		public string ToString(string format) {
			return value.ToString(format);
		}

		[ThreadStatic]
		static System.Random s_random;
		static int s_seed = Environment.TickCount;

		/// <summary>
		/// A fresh mask key; each thread draws from its own generator.
		/// </summary>
		internal static int NewKey() {
			if (s_random == null) {
				s_random = new System.Random(Interlocked.Increment(ref s_seed));
			}
			return s_random.Next(int.MinValue, int.MaxValue);
		}
	}
}
