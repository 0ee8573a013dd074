// Part of the stand-in for the game's server: the asset host the client downloads its asset
// bundles and asset indexes from (AssetDownloader: GET http://assetHost/assets/4.5/a/<folder>/<file>?v=<version>).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading.Tasks;
using President.Assets;

namespace President.Server
{
	/// <summary>
	/// Serves the "Def" folder (the master data tables) from Resources/Def, in the form the client
	/// reads its downloads in:
	/// - Def/index: Resources/Def/index.bytes as it is, the folder's AssetIndex in msgpack
	///   (AssetIndexHolder reads plain msgpack).
	/// - Def/&lt;TypeName&gt;: a Def bundle (AssetLocation.DefBundle, encrypted). The client decrypts the
	///   file (Cipher RJ128 with ASSET_HASH / ASSET_IV_128), inflates it (zlib) and opens the result
	///   as an AssetBundle, whose bytes in the Unity stand-in are its TextAsset's bytes: the table's
	///   msgpack, Resources/Def/&lt;TypeName&gt;.def.bytes. So that file is served zlib-compressed and
	///   then encrypted.
	/// Each answer has the X-Amz-Meta-Version header the client stores beside its cached copy: the
	/// folder's version for the index, the table's version in the index for a table. Any other path
	/// under the asset root answers 404.
	/// </summary>
	public class AssetFiles
	{
		public const string PATH = "/assets/4.5/a/";
		public const string VERSION_HEADER = "X-Amz-Meta-Version";

		/// <summary>
		/// The asset folders and their versions; the client downloads a folder's index when this
		/// version is newer than the one it saved. Resources/Def/index.bytes is version 1.
		/// </summary>
		private static readonly Dictionary<string, int> s_folders = new Dictionary<string, int> { { "Def", 1 } };

		private const string INDEX = "index";
		private const string DEF_SUFFIX = ".def.bytes";

		private readonly string m_root;
		private readonly Dictionary<string, Served> m_files = new Dictionary<string, Served>();
		private AssetIndex m_defIndex;

		/// <summary>
		/// What is sent for one file: its bytes and its version.
		/// </summary>
		private class Served
		{
			public readonly byte[] bytes;
			public readonly int version;

			public Served(byte[] bytes, int version)
			{
				this.bytes = bytes;
				this.version = version;
			}
		}

		/// <summary>
		/// root: the Resources folder (the Unity stand-in's Engine.resourcesPath by default).
		/// </summary>
		public AssetFiles(string root = null)
		{
			m_root = root ?? UnityEngine.Engine.resourcesPath;
		}

		/// <summary>
		/// The value of the "assets" key of an answer envelope (ApiResponse.assetVersions): the
		/// name and version of every asset folder.
		/// </summary>
		public List<object> Versions()
		{
			var versions = new List<object>();
			foreach (var folder in s_folders)
			{
				versions.Add(new Dictionary<string, object> { { "name", folder.Key }, { "version", folder.Value } });
			}
			return versions;
		}

		/// <summary>
		/// Answers the request when its path is under the asset root (GET), and says whether it did.
		/// </summary>
		public async Task<bool> TryServe(HttpListenerContext context)
		{
			var path = context.Request.Url.AbsolutePath;
			if (!path.StartsWith(PATH, StringComparison.Ordinal))
			{
				return false;
			}

			Served file = null;
			var parts = path.Substring(PATH.Length).Split('/');
			if (context.Request.HttpMethod == "GET" && parts.Length == 2 && s_folders.ContainsKey(parts[0]))
			{
				file = Find(parts[0], Uri.UnescapeDataString(parts[1]));
			}
			else if (context.Request.HttpMethod == "GET" && parts.Length >= 2 && parts[parts.Length - 1].Length > 0)
			{
				// A bundle of the art and prefabs the project does not ship (Title/TitleBG, ...):
				// a bundle naming its path, which the Unity stand-in opens as the prefab the Player
				// builds for that path, or a blank placeholder.
				file = new Served(Compress(System.Text.Encoding.UTF8.GetBytes(UnityEngine.AssetBundle.PREFAB + Uri.UnescapeDataString(string.Join("/", parts)))), 1);
			}

			if (file == null)
			{
				context.Response.StatusCode = 404;
				context.Response.Close();
				return true;
			}

			context.Response.AddHeader(VERSION_HEADER, file.version.ToString());
			context.Response.ContentType = "application/octet-stream";
			context.Response.ContentLength64 = file.bytes.Length;
			await context.Response.OutputStream.WriteAsync(file.bytes, 0, file.bytes.Length);
			context.Response.Close();
			return true;
		}

		/// <summary>
		/// The bytes to send for a file of a folder and its version, or null when there is none.
		/// Made once per file.
		/// </summary>
		private Served Find(string folder, string name)
		{
			lock (m_files)
			{
				var key = folder + "/" + name;
				Served file;
				if (m_files.TryGetValue(key, out file))
				{
					return file;
				}

				var directory = Path.Combine(m_root, folder);
				if (name == INDEX)
				{
					var indexPath = Path.Combine(directory, INDEX + ".bytes");
					if (!File.Exists(indexPath))
					{
						return null;
					}
					file = new Served(File.ReadAllBytes(indexPath), s_folders[folder]);
				}
				else
				{
					var entry = DefIndex(directory).Get(name);
					var defPath = Path.Combine(directory, name + DEF_SUFFIX);
					if (entry == null || name.IndexOfAny(new[] { '/', '\\', '.' }) >= 0 || !File.Exists(defPath))
					{
						return null;
					}
					file = new Served(Encrypt(Compress(File.ReadAllBytes(defPath))), entry.version);
				}

				m_files[key] = file;
				return file;
			}
		}

		/// <summary>
		/// The Def folder's index, read with the client's own reader.
		/// </summary>
		private AssetIndex DefIndex(string directory)
		{
			if (m_defIndex == null)
			{
				m_defIndex = Serializer.msgPackSerializer.Deserialize<AssetIndex>(File.ReadAllBytes(Path.Combine(directory, INDEX + ".bytes")));
			}
			return m_defIndex;
		}

		/// <summary>
		/// A zlib stream (RFC 1950), what the client's FastZlib.Uncompress inflates.
		/// </summary>
		private static byte[] Compress(byte[] bytes)
		{
			using (var output = new MemoryStream())
			{
				using (var zlib = new ZLibStream(output, CompressionLevel.Optimal))
				{
					zlib.Write(bytes, 0, bytes.Length);
				}
				return output.ToArray();
			}
		}

		/// <summary>
		/// RJ128 with the asset key, what the client's Cipher.DecryptRJ128Byte(ASSET_HASH,
		/// ASSET_IV_128, ...) decrypts.
		/// </summary>
		private static byte[] Encrypt(byte[] bytes)
		{
			return Convert.FromBase64String(Cipher.EncryptRJ128ByteToString(Cipher.ASSET_HASH, Cipher.ASSET_IV_128, bytes));
		}
	}
}
