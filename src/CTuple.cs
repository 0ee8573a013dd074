using System.Collections.Generic;

namespace President
{
	/// <summary>
	/// A pair held by reference; its fields may be reassigned. Pairs order by first, then by
	/// second (EasyPriorityQueue keys a SortedDictionary with them).
	/// </summary>
	public class CTuple<A, B> : System.IComparable<CTuple<A, B>>
	{
		public A first;
		public B second;

		public CTuple(A first, B second)
		{
			this.first = first;
			this.second = second;
		}

		public int CompareTo(CTuple<A, B> other)
		{
			if (other == null)
			{
				return 1;
			}
			var c = Comparer<A>.Default.Compare(first, other.first);
			return c != 0 ? c : Comparer<B>.Default.Compare(second, other.second);
		}
	}

	public static class CTuple
	{
		public static CTuple<A, B> Create<A, B>(A first, B second)
		{
			return new CTuple<A, B>(first, second);
		}
	}
}
