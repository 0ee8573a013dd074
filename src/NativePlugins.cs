using System.Runtime.InteropServices;
using System.Collections.Generic;
using President;

public class NativePlugins {
	private static bool s_initialized;
	
	public static bool initialized { get { return s_initialized; } }
	
	[DllImport("PresidentNative", EntryPoint = "president_native_init")]
	private static extern void InitPresidentNative();
	
	[DllImport("PresidentNative", EntryPoint = "native_serializer_init")]
	private static extern void InitNativeSerializer();
	
	[DllImport("PresidentNative", EntryPoint = "fast_zlib_init")]
	private static extern void InitFastZlib();
	
	public static void Init() {
		if( !s_initialized ) {
			// The flag is set before the native calls, so a later Init call never reruns them,
			// even if one of these calls throws partway; only a missing native library, with which
			// nothing ran, clears it again.
			s_initialized = true;
			// Native setup runs core first, then serializer, then compression, and the managed
			// serializer roots are registered only after all three.
			try {
				InitPresidentNative();
			}
			catch (System.DllNotFoundException) {
				// Without the native library nothing ran, so the managed routines stay in use.
				s_initialized = false;
				return;
			}
			InitNativeSerializer();
			InitFastZlib();
			InitAfter();
		}
	}

	private static void InitAfter() {
		
		// Registers the serialization roots: an empty list, an empty string-keyed dictionary and a
		// new NativePureObjectRoot.
		PresidentNative.InitSerializer(
			new List<object>()
			,new Dictionary<string, object>()
			,new NativePureObjectRoot());
		
	}
}
