using System;

namespace President
{
	public static class TypeAttributeExtensions
	{
		/// <summary>
		/// The first T declared on the type itself (not inherited from a base), or null.
		/// </summary>
		public static T GetCustomAttributeOnSelf<T>(this Type type) where T : Attribute
		{
			var attrs = type.GetCustomAttributes(typeof(T), false);
			return attrs.Length > 0 ? (T)attrs[0] : null;
		}
	}
}
