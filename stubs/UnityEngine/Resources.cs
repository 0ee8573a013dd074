// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets by path from Engine.resourcesPath:
	/// a file at path, path.json, path.txt or path.bytes is a TextAsset (text and bytes);
	/// a prefab registered with Engine.RegisterPrefab, or any asset registered with
	/// Engine.RegisterResource, is given as registered; any other GameObject path gives a blank
	/// placeholder GameObject named after the last path part, and other missing art (textures,
	/// materials, audio, fonts, animator controllers) gives a blank object of the asked type.
	/// The same path and type give the same object until it is unloaded.
	/// </summary>
	public static class Resources
	{
		static readonly string[] s_textExtensions = { "", ".json", ".txt", ".bytes" };
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static void ClearCache()
		{
			s_cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			string key = systemTypeInstance.FullName + "|" + path;
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && Object.IsAlive(cached)) return cached;
			var asset = Find(path, systemTypeInstance);
			if (asset != null) s_cache[key] = asset;
			return asset;
		}

		static Object Find(string path, Type type)
		{
			var registered = Engine.FindResource(path);
			if (registered != null) {
				var o = registered();
				if (o != null && !type.IsInstanceOfType(o) && o is GameObject && typeof(Component).IsAssignableFrom(type)) {
					return ((GameObject)o).GetComponent(type);
				}
				return type.IsInstanceOfType(o) ? o : null;
			}
			bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			var build = Engine.FindPrefab(path);
			if (build != null && wantsPrefab) {
				var prefab = CreatePrefab(path, build);
				if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
				return prefab.GetComponent(type);
			}
			if (type == typeof(Object) || type == typeof(TextAsset)) {
				var text = LoadTextAsset(Engine.resourcesPath, path);
				if (text != null) return text;
				if (type == typeof(TextAsset)) return null;
			}
			if (type == typeof(Object) || type == typeof(GameObject)) return CreatePrefab(path, null);
			if (typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
			// Missing art of a concrete engine type: a blank object of that type.
			var blank = (Object)Activator.CreateInstance(type, true);
			blank.name = LastPart(path);
			return blank;
		}

		static string LastPart(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		/// <summary>
		/// A new copy of the prefab registered for path (a blank one when none is), not cached; when
		/// an asset is registered with Engine.RegisterResource for the path's folder as "Folder/*",
		/// a new one of that asset.
		/// </summary>
		internal static Object BundlePrefab(string path)
		{
			var folder = Engine.FindResource(path.Substring(0, path.LastIndexOf('/') + 1) + "*");
			return folder != null ? folder() : CreatePrefab(path, Engine.FindPrefab(path));
		}

		static GameObject CreatePrefab(string path, Action<GameObject> build)
		{
			var go = new GameObject(LastPart(path), true);
			if (build == null) return go;
			Engine.s_buildingAssets++;
			try {
				build(go);
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				Engine.s_buildingAssets--;
			}
			return go;
		}

		internal static TextAsset LoadTextAsset(string folder, string path)
		{
			if (folder == null) return null;
			foreach (var ext in s_textExtensions) {
				var file = Path.Combine(folder, path + ext);
				if (File.Exists(file)) {
					var asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = Path.GetFileNameWithoutExtension(path + ext);
					return asset;
				}
			}
			return null;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var request = new ResourceRequest();
			request.m_asset = Load(path, type);
			request.m_isDone = true;
			return request;
		}

		/// <summary>
		/// Loads a file by its project path (a path under an Engine.assetFolders key is read from that
		/// folder, other "Assets/..." paths under Engine.dataPath, other paths from the current
		/// directory); like Load, a file gives a TextAsset.
		/// </summary>
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			string file = Engine.AssetFile(assetPath);
			if (!File.Exists(file)) return null;
			if (type != typeof(Object) && type != typeof(TextAsset)) return null;
			var asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		public static T LoadAssetAtPath<T>(string assetPath) where T : Object
		{
			return LoadAssetAtPath(assetPath, typeof(T)) as T;
		}

		/// <summary>Forgets the loaded asset; the next Load reads it again.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in new List<KeyValuePair<string, Object>>(s_cache)) {
				if (ReferenceEquals(pair.Value, assetToUnload)) s_cache.Remove(pair.Key);
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { m_isDone = true };
		}
	}
}
