// Stand-in for BestHTTP's ZlibStream helper (BestHTTP.Decompression.Zlib), written from the
// callers (FastZlib): inflates a zlib stream (RFC 1950) with the framework's DeflateStream after
// reading the 2-byte zlib header; the Adler-32 trailer is left unread.
using System;
using System.IO;
using System.IO.Compression;

namespace BestHTTP.Decompression.Zlib
{
	public static class ZlibStreamUtil
	{
		public static byte[] UncompressBuffer(byte[] compressed)
		{
			if (compressed == null)
			{
				throw new ArgumentNullException("compressed");
			}
			if (compressed.Length < 2)
			{
				throw new InvalidDataException("zlib data too short");
			}
			int cmf = compressed[0];
			int flg = compressed[1];
			if ((cmf & 0x0F) != 8 || ((cmf << 8) | flg) % 31 != 0)
			{
				throw new InvalidDataException("not a zlib stream");
			}
			if ((flg & 0x20) != 0)
			{
				throw new InvalidDataException("zlib preset dictionaries are not supported");
			}
			using (var input = new MemoryStream(compressed, 2, compressed.Length - 2))
			using (var inflater = new DeflateStream(input, CompressionMode.Decompress))
			using (var output = new MemoryStream())
			{
				inflater.CopyTo(output);
				return output.ToArray();
			}
		}
	}
}
