/*
 * Hashes a file's contents with MD5, returning either the raw digest bytes or the same bytes as
 * lowercase two-digit hex text.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace President
{
	public static class FileExtensions
	{
		public static string ComputeHashText(string path)
		{
			var computeHash = ComputeHash(path);

			var result = new StringBuilder();

			foreach (var b in computeHash)
				result.Append(b.ToString("x2"));

			return result.ToString();
		}

		public static byte[] ComputeHash(string path)
		{
			MD5 md5 = MD5.Create();
			try
			{
				using (var stream = File.Open(path, FileMode.Open, FileAccess.Read))
					return md5.ComputeHash(stream);
			}
			catch (System.Exception e)
			{
				// Any exception is handed to ExceptionDebugger and an empty array is returned, so
				// ComputeHashText then gives an empty string.
				ExceptionDebugger.DetectUnsupportedException(e);
				return new byte[0];
			}
		}
	}
}
