/*
 * Pairs two values in a struct; STuple.Create builds one with both type arguments inferred from
 * the values passed.
 */
namespace President
{
	/// <summary>
	/// A pair held by value.
	/// </summary>
	public struct STuple<A, B>
	{
		public A first;
		public B second;

		public STuple(A first, B second)
		{
			this.first = first;
			this.second = second;
		}
	}

	public static class STuple
	{
		public static STuple<A, B> Create<A, B>(A first, B second)
		{
			return new STuple<A, B>(first, second);
		}
	}
}
