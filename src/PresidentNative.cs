using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace President {
	/// <summary>
	/// Calls into the native "PresidentNative" plugin, bound by the runtime like the externs of
	/// NativePureObject. Only reached after NativePlugins.Init.
	/// </summary>
	public static class PresidentNative {

		/// <summary>
		/// Hands the native unpacker the managed prototypes it builds trees from: a list, a
		/// string-keyed dictionary and a pure object root.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public static extern void InitSerializer(List<object> list, Dictionary<string, object> dictionary, NativePureObjectRoot root);
	}
}
