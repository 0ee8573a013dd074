/*
 * Inflates zlib data through native internal calls when NativePlugins reports initialization, and
 * otherwise falls back to the managed ZlibStreamUtil. Paths reach the native side as UTF-8 byte
 * arrays. Only the two file-writing methods take the shared lock.
 */
using System.Text;
using BestHTTP.Decompression.Zlib;
using System.IO;
using System.Runtime.CompilerServices;

namespace President
{
	public static class FastZlib
	{
		#region native

		[MethodImpl (MethodImplOptions.InternalCall)]
		static extern byte[] fast_zlib_uncompress (byte[] buffer);

		[MethodImpl (MethodImplOptions.InternalCall)]
		static extern bool fast_zlib_uncompress_to_file (byte[] buffer, byte[] path);

		[MethodImpl (MethodImplOptions.InternalCall)]
		static extern bool fast_zlib_uncompress_file_to_file (byte[] inPath, byte[] path);

		#endregion

		/// <summary>
		/// Lets only one file decompression run at a time, whether native or managed.
		/// </summary>
		private static object syncRoot = new object ();

		public static byte[] Uncompress (byte[] buffer)
		{
			if (NativePlugins.initialized) {
				return fast_zlib_uncompress (buffer);
			} else {
				return ZlibStreamUtil.UncompressBuffer (buffer);
			}
		}

		public static bool UncompressToFile (byte[] buffer, string path)
		{
			lock (syncRoot)
			if (NativePlugins.initialized) {
				return fast_zlib_uncompress_to_file (buffer, Encoding.UTF8.GetBytes (path));
			} else {
				// The managed branch always returns true, and I/O errors surface as exceptions
				// instead.
				File.WriteAllBytes (path, ZlibStreamUtil.UncompressBuffer (buffer));
				return true;
			}
		}

		public static bool UncompressFileToFile (string inPath, string path)
		{
			lock (syncRoot)
			if (NativePlugins.initialized) {
				return fast_zlib_uncompress_file_to_file (Encoding.UTF8.GetBytes (inPath), Encoding.UTF8.GetBytes (path));
			} else {
				byte[] buffer = File.ReadAllBytes (inPath);
				File.WriteAllBytes (path, ZlibStreamUtil.UncompressBuffer (buffer));
				return true;
			}
		}
	}
}
