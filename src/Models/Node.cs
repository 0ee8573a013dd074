/*
 * Builds undirected links between nodes of one subclass T, with a packed per-direction result
 * struct alongside. Each link is added on both sides. A node keeps its links in a set and
 * republishes them as a fresh array after every change.
 */
using System.Collections.Generic;
using System.Linq;


namespace President.Models
{
	public class Node<T> where T : Node<T>
	{
		/// <summary>
		/// This array is replaced, never modified, so a loop over an earlier snapshot is unaffected
		/// when links change.
		/// </summary>
		public T[] others = new T[]{};

		HashSet<T> m_others = new HashSet<T>();

		void Link(T other)
		{
			m_others.Add(other);
			others = m_others.ToArray();
		}

		void Unlink(T other)
		{
			m_others.Remove(other);
			others = m_others.ToArray();
		}

		/// <summary>
		/// Both sides are updated, so each link always appears in both nodes.
		/// </summary>
		public static void Link(T a, T b)
		{
			a.Link(b);
			b.Link(a);
		}

		public static void Unlink(T a, T b)
		{
			a.Unlink(b);
			b.Unlink(a);
		}

		/// <summary>
		/// Drops every link of this node, on both sides.
		/// </summary>
		public void UnlinkFromOthers()
		{
			// Unlink assigns a new array, so this loop keeps running over the snapshot taken when
			// it started.
			foreach (var other in others)
			{
				Unlink((T)this, other);
			}
		}


	}

	/// <summary>
	/// Packs four 2-bit TransmittingResult values into one byte: ur in bits 0-1, ul in 2-3, br in
	/// 4-5 and bl in 6-7.
	/// </summary>
	public struct TransmittingRepresentation
	{
		byte m_data;

		public TransmittingResult ur { get { return (TransmittingResult)(m_data & 3); } }
		public TransmittingResult ul { get { return (TransmittingResult)((m_data >> 2) & 3); } }
		public TransmittingResult br { get { return (TransmittingResult)((m_data >> 4) & 3); } }
		public TransmittingResult bl { get { return (TransmittingResult)((m_data >> 6) & 3); } }

		public bool Equals(TransmittingRepresentation obj)
		{
			return ur == obj.ur && ul == obj.ul && br == obj.br && bl == obj.bl;
		}

		public override string ToString()
		{
			return string.Format("{0}, {1}, {2}, {3}", ul, ur, bl, br);
		}

		/// <summary>
		/// Indexed by (int)dir to give the bit shift of that direction's field.
		/// </summary>
		static byte[] s_dirTable = new byte[]
		{
			2,
			0,
			6,
			4,
		};

		public void Set(Direction dir, TransmittingResult value)
		{
			// The value is ORed in and nothing is cleared, so setting one direction twice combines
			// both values; for example, 1 and then 2 gives 3.
			m_data |= (byte)(((byte)value & 3) << s_dirTable[(int)dir]);
		}

		void Set(ref TransmittingResult container, TransmittingResult value)
		{
			if (container < value)
				container = value;
		}

		/// <summary>
		/// Yields true when any of the four directions holds something other than NONE.
		/// </summary>
		public static implicit operator bool (TransmittingRepresentation repr)
		{
			return (repr.ur != TransmittingResult.NONE)
			       || (repr.ul != TransmittingResult.NONE)
			       || (repr.br != TransmittingResult.NONE)
				   || (repr.bl != TransmittingResult.NONE);
		}

		
	}
}
