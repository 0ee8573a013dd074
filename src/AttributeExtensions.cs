using System;
using System.Reflection;

namespace President
{
	/// <summary>
	/// Reads one attribute of a type or member, as the reflection-driven parts (Api post params,
	/// action attributes, panel markers) do.
	/// </summary>
	public static class AttributeExtensions
	{
		/// <summary>
		/// Returns the first T on the member, inherited ones included, or null when it has none.
		/// </summary>
		public static T GetAttribute<T>(this MemberInfo member) where T : Attribute
		{
			var attrs = Attribute.GetCustomAttributes(member, typeof(T), true);
			return attrs.Length > 0 ? (T)attrs[0] : null;
		}
	}
}
