// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>An image with a size; nothing is drawn into it.</summary>
	public class Texture : Object
	{
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	/// <summary>A texture with pixels the code can read back (all black until set).</summary>
	public sealed class Texture2D : Texture
	{
		[SerializeField] TextureFormat m_Format;
		[SerializeField] Color32[] m_Pixels;

		/// <summary>A blank 1x1 texture (Resources placeholder for missing art).</summary>
		internal Texture2D() : this(1, 1, TextureFormat.ARGB32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_Width = width;
			m_Height = height;
			m_Format = format;
			m_Pixels = new Color32[Math.Max(0, width * height)];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		/// <summary>Reads the active render target, which holds nothing drawn: the area turns black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++) {
				for (int x = 0; x < (int)source.width; x++) {
					int px = destX + x, py = destY + y;
					if (px < 0 || py < 0 || px >= m_Width || py >= m_Height) continue;
					m_Pixels[py * m_Width + px] = new Color32(0, 0, 0, 255);
				}
			}
		}

		/// <summary>
		/// Takes the size of the PNG or JPEG image in the data; its pixels are not decoded (nothing is
		/// drawn). False when the data is no such image.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			m_Width = w;
			m_Height = h;
			m_Pixels = new Color32[w * h];
			return true;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47) {
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8) {
				int i = 2;
				while (i + 9 < d.Length) {
					if (d[i] != 0xFF) return false;
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		public void Apply()
		{
		}

		/// <summary>The pixels as an RGBA PNG file.</summary>
		public byte[] EncodeToPNG()
		{
			using (var ms = new MemoryStream()) {
				ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				var header = new byte[13];
				WriteInt(header, 0, m_Width);
				WriteInt(header, 4, m_Height);
				header[8] = 8;
				header[9] = 6;
				WriteChunk(ms, "IHDR", header);
				var raw = new byte[(m_Width * 4 + 1) * m_Height];
				int i = 0;
				for (int y = m_Height - 1; y >= 0; y--) {
					raw[i++] = 0;
					for (int x = 0; x < m_Width; x++) {
						var c = m_Pixels[y * m_Width + x];
						raw[i++] = c.r;
						raw[i++] = c.g;
						raw[i++] = c.b;
						raw[i++] = c.a;
					}
				}
				WriteChunk(ms, "IDAT", Zlib(raw));
				WriteChunk(ms, "IEND", new byte[0]);
				return ms.ToArray();
			}
		}

		static byte[] Zlib(byte[] data)
		{
			using (var ms = new MemoryStream()) {
				ms.WriteByte(0x78);
				ms.WriteByte(0x9C);
				using (var deflate = new DeflateStream(ms, CompressionLevel.Optimal, true)) deflate.Write(data, 0, data.Length);
				uint a = 1, b = 0;
				foreach (var d in data) {
					a = (a + d) % 65521;
					b = (b + a) % 65521;
				}
				var adler = new byte[4];
				WriteInt(adler, 0, (int)((b << 16) | a));
				ms.Write(adler, 0, 4);
				return ms.ToArray();
			}
		}

		static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var len = new byte[4];
			WriteInt(len, 0, data.Length);
			s.Write(len, 0, 4);
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Buffer.BlockCopy(data, 0, body, 4, data.Length);
			s.Write(body, 0, body.Length);
			var crc = new byte[4];
			WriteInt(crc, 0, (int)Crc(body));
			s.Write(crc, 0, 4);
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (var d in data) {
				c ^= d;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	/// <summary>A render target; nothing is drawn into it.</summary>
	public sealed class RenderTexture : Texture
	{

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
		}

		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height)
		{
			return new RenderTexture(width, height, 0);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (IsAlive(temp)) temp.m_destroyed = true;
		}
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}
}
