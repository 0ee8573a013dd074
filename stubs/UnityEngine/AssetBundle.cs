// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// A bundle of assets. In this stand-in a bundle's bytes are the bytes of its one main asset, a
	/// TextAsset; it holds no named assets. An empty bundle stands for a bundle of art or prefabs
	/// that the project does not ship: its main asset is a blank placeholder GameObject, as
	/// Resources.Load gives for a prefab with no file, and it holds every named asset asked of it,
	/// each a blank placeholder GameObject named after it, as Resources.Load gives untyped.
	/// A bundle whose bytes are PREFAB and a path (what the server stand-in sends for a bundle the
	/// project does not ship) is such a bundle whose main asset is a new copy of the prefab
	/// registered for that path with Engine.RegisterPrefab, else a blank placeholder named after it;
	/// or a new one of the asset registered for its folder ("Folder/*") with Engine.RegisterResource.
	/// </summary>
	public sealed class AssetBundle : Object
	{
		public const string PREFAB = "prefab:";

		Object m_mainAsset;
		bool m_blank;

		AssetBundle(byte[] bytes)
		{
			var text = bytes.Length > PREFAB.Length && bytes.Length < 1024 ? System.Text.Encoding.UTF8.GetString(bytes) : string.Empty;
			if (bytes.Length == 0 || text.StartsWith(PREFAB, System.StringComparison.Ordinal)) {
				m_mainAsset = bytes.Length == 0 ? new GameObject("mainAsset", true) : Resources.BundlePrefab(text.Substring(PREFAB.Length));
				m_blank = true;
				return;
			}
			m_mainAsset = new TextAsset(bytes);
			m_mainAsset.name = "mainAsset";
		}

		public Object mainAsset { get { return m_mainAsset; } }

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			return binary == null ? null : new AssetBundle(binary);
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			var request = new AssetBundleCreateRequest();
			request.m_assetBundle = CreateFromMemoryImmediate(binary);
			request.m_isDone = true;
			return request;
		}

		/// <summary>Reads the file; null when it does not exist.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			return File.Exists(path) ? new AssetBundle(File.ReadAllBytes(path)) : null;
		}

		public bool Contains(string name)
		{
			return m_blank;
		}

		public Object Load(string name)
		{
			return m_blank ? new GameObject(name, true) : null;
		}

		/// <summary>Unloads the bundle; with true the main asset is destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && m_mainAsset != null) m_mainAsset.m_destroyed = true;
			m_destroyed = true;
		}
	}

	/// <summary>The answer of AssetBundle.CreateFromMemory.</summary>
	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_assetBundle;

		public AssetBundle assetBundle { get { return m_assetBundle; } }
	}
}
