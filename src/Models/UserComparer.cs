/*
 * Compares user references by id alone, so different Ref instances for the same user match in
 * hashed collections.
 */
using System.Collections.Generic;


namespace President.Models
{
	public class UserComparer : IEqualityComparer<Users.Ref>
	{
		public static UserComparer comparer = new UserComparer();

		/// <summary>
		/// A null argument never matches, even when both are null.
		/// </summary>
		public bool Equals(Users.Ref v1, Users.Ref v2) {
			return v1 != null && v2 != null && v1.id.Equals(v2.id);
		}
		/// <summary>
		/// A null Ref throws here, because its id is read.
		/// </summary>
		public int GetHashCode (Users.Ref v)
		{
			return v.id.GetHashCode();
		}
	}
}
