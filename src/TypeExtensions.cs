using System;
using System.Linq;

namespace President
{
	public static class TypeExtensions
	{
		/// <summary>
		/// The type with this full name from any loaded assembly, or null. Type.GetType alone
		/// only searches the calling assembly and mscorlib.
		/// </summary>
		public static Type GetType(string fullName)
		{
			return AppDomain.CurrentDomain.GetAssemblies()
				.Select(assembly => assembly.GetType(fullName))
				.FirstOrDefault(type => type != null);
		}
	}
}
