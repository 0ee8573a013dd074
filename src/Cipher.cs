using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace President
{
	/// <summary>
	/// RJ128: Rijndael with a 128-bit block (AES), CBC mode, PKCS7 padding. The key and IV are
	/// the UTF-8 bytes of the HASH (32 characters, a 256-bit key) and IV_128 (16 characters)
	/// strings. ASSET_* protect downloaded asset files (Def bundles, asset indexes); LOCAL_* the
	/// saved player preferences. The strings are the project's own, all derived here from one
	/// fixed project string, so whoever writes these files can derive the same ones.
	/// </summary>
	public static class Cipher
	{
		const string SEED = "President.Cipher";

		public static readonly string ASSET_HASH = Derive("asset.key", 32);
		public static readonly string ASSET_IV_128 = Derive("asset.iv", 16);
		public static readonly string LOCAL_HASH = Derive("local.key", 32);
		public static readonly string LOCAL_IV_128 = Derive("local.iv", 16);

		static byte[] EncryptRJ128Byte(string key, string iv, byte[] plain)
		{
			using (var aes = Create(key, iv))
			using (var encryptor = aes.CreateEncryptor())
			{
				return Transform(encryptor, plain);
			}
		}

		public static string EncryptRJ128ByteToString(string key, string iv, byte[] plain)
		{
			return Convert.ToBase64String(EncryptRJ128Byte(key, iv, plain));
		}

		public static byte[] DecryptRJ128Byte(string key, string iv, byte[] encrypted)
		{
			using (var aes = Create(key, iv))
			using (var decryptor = aes.CreateDecryptor())
			{
				return Transform(decryptor, encrypted);
			}
		}

		/// <summary>
		/// The text form is the Base64 that EncryptRJ128ByteToString makes.
		/// </summary>
		public static byte[] DecryptRJ128Byte(string key, string iv, string encrypted)
		{
			return DecryptRJ128Byte(key, iv, Convert.FromBase64String(encrypted));
		}

		static Aes Create(string key, string iv)
		{
			var aes = Aes.Create();
			aes.BlockSize = 128;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = Encoding.UTF8.GetBytes(key);
			aes.IV = Encoding.UTF8.GetBytes(iv);
			return aes;
		}

		static byte[] Transform(ICryptoTransform transform, byte[] data)
		{
			using (var output = new MemoryStream())
			{
				using (var stream = new CryptoStream(output, transform, CryptoStreamMode.Write))
				{
					stream.Write(data, 0, data.Length);
				}
				return output.ToArray();
			}
		}

		/// <summary>
		/// The first `length` hex digits of SHA-256(SEED + "/" + purpose).
		/// </summary>
		static string Derive(string purpose, int length)
		{
			using (var sha = SHA256.Create())
			{
				var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(SEED + "/" + purpose));
				var builder = new StringBuilder();
				foreach (var b in hash)
				{
					builder.Append(b.ToString("x2"));
				}
				return builder.ToString(0, length);
			}
		}
	}
}
