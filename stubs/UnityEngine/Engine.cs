// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// The frame loop of the stand-in and its settings. The Player and the tests advance frames through
	/// it (Step, RunFrames, RunUntil), register the scene builders that Application.LoadLevel runs and
	/// the prefabs that Resources.Load gives, and set the folders the engine reads and writes.
	/// </summary>
	public static class Engine
	{
		// ---- settings ----

		/// <summary>Unscaled length of one frame in seconds (Time.deltaTime before timeScale); default 1/30.</summary>
		public static float deltaTime = 1f / 30f;

		/// <summary>
		/// When true each frame waits until the wall clock has caught up with it (one frame per
		/// deltaTime of real time). Frames are paced so anyway while a WWW request is in flight, so
		/// that time-outs measured in game time stay real.
		/// </summary>
		public static bool realTime;

		static string s_resourcesPath;
		/// <summary>The folder Resources.Load reads; default: the first folder named "Resources" found walking up from the current directory.</summary>
		public static string resourcesPath
		{
			get
			{
				if (s_resourcesPath == null) {
					for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent) {
						var candidate = Path.Combine(dir.FullName, "Resources");
						if (Directory.Exists(candidate)) {
							s_resourcesPath = candidate;
							break;
						}
					}
				}
				return s_resourcesPath;
			}
			set { s_resourcesPath = value; Resources.ClearCache(); }
		}

		static string s_persistentDataPath;
		/// <summary>The persistent data folder (where PlayerPrefs keep their file); default a folder under the temp directory.</summary>
		public static string persistentDataPath
		{
			get { return s_persistentDataPath ?? (s_persistentDataPath = TempFolder("persistent")); }
			set { s_persistentDataPath = value; PlayerPrefs.Unload(); }
		}

		static string s_temporaryCachePath;
		/// <summary>Application.temporaryCachePath; default a folder under the temp directory.</summary>
		public static string temporaryCachePath
		{
			get { return s_temporaryCachePath ?? (s_temporaryCachePath = TempFolder("cache")); }
			set { s_temporaryCachePath = value; }
		}

		static string s_dataPath;
		/// <summary>Application.dataPath; default the parent folder of resourcesPath (or the current directory).</summary>
		public static string dataPath
		{
			get
			{
				if (s_dataPath != null) return s_dataPath;
				var res = resourcesPath;
				return res != null ? Path.GetDirectoryName(res) : Directory.GetCurrentDirectory();
			}
			set { s_dataPath = value; }
		}

		static string s_streamingAssetsPath;
		/// <summary>Application.streamingAssetsPath; default dataPath/StreamingAssets.</summary>
		public static string streamingAssetsPath
		{
			get { return s_streamingAssetsPath ?? Path.Combine(dataPath, "StreamingAssets"); }
			set { s_streamingAssetsPath = value; }
		}

		/// <summary>
		/// Folders that stand for parts of the project in Resources.LoadAssetAtPath: a path that starts
		/// with a key (for instance "Assets/President/ExternalResources") is read from the folder of that
		/// key, the rest of the path below it; the longest matching key wins. A path no key matches
		/// reads "Assets/..." under dataPath, as Unity does. Empty by default.
		/// </summary>
		public static readonly Dictionary<string, string> assetFolders = new Dictionary<string, string>(StringComparer.Ordinal);

		/// <summary>The file that Resources.LoadAssetAtPath reads for a project path (see assetFolders).</summary>
		internal static string AssetFile(string assetPath)
		{
			string best = null;
			foreach (var key in assetFolders.Keys) {
				var prefix = key.TrimEnd('/');
				if ((assetPath == prefix || assetPath.StartsWith(prefix + "/", StringComparison.Ordinal)) && (best == null || prefix.Length > best.TrimEnd('/').Length)) {
					best = key;
				}
			}
			if (best != null) {
				var rest = assetPath.Substring(best.TrimEnd('/').Length).TrimStart('/');
				return Path.Combine(assetFolders[best], rest);
			}
			if (assetPath.StartsWith("Assets/", StringComparison.Ordinal)) {
				return Path.Combine(dataPath, assetPath.Substring("Assets/".Length));
			}
			return assetPath;
		}

		static string s_playerPrefsPath;
		/// <summary>The folder PlayerPrefs keeps its file in; default persistentDataPath.</summary>
		public static string playerPrefsPath
		{
			get { return s_playerPrefsPath ?? persistentDataPath; }
			set { s_playerPrefsPath = value; PlayerPrefs.Unload(); }
		}

		/// <summary>
		/// Layer names by index (LayerMask.NameToLayer). Unity keeps them in the project's settings; the
		/// default holds Unity's built-in layers and the layers the game names, from index 8.
		/// </summary>
		public static string[] layerNames = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"GameUI", "Grid", "Temporary", "NewsStudio", "GUIClip", "", "", "",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
		};

		/// <summary>Whether Debug.Log* also writes to standard error; default true.</summary>
		public static bool logToStandardError = true;

		/// <summary>Screen size in pixels (Screen.width/height); default 640x1136.</summary>
		public static int screenWidth = 640;
		public static int screenHeight = 1136;

		static string TempFolder(string name)
		{
			var path = Path.Combine(Path.GetTempPath(), "unity-standin", name);
			Directory.CreateDirectory(path);
			return path;
		}

		// ---- state read by Time, Application ----

		internal static float s_time;
		internal static float s_unscaledTime;
		internal static int s_frameCount;
		internal static float s_timeScale = 1f;
		internal static bool s_inFrame;
		internal static int s_buildingAssets;
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static double s_lastFrameClock;
		internal static int s_pendingRequests;
		internal static int s_mainThread = Thread.CurrentThread.ManagedThreadId;

		static bool s_quitAnnounced;

		/// <summary>Set by Application.Quit; at the end of that frame the scripts get OnApplicationQuit, and RunFrames/RunUntil stop.</summary>
		public static bool quitRequested { get; internal set; }

		/// <summary>The name of the last scene Application.LoadLevel built.</summary>
		public static string loadedLevelName { get; internal set; } = string.Empty;

		/// <summary>URLs given to Application.OpenURL, oldest first.</summary>
		public static readonly List<string> openedUrls = new List<string>();

		/// <summary>Unscaled game time: the sum of the frames' deltaTime.</summary>
		internal static float realtimeSinceStartup
		{
			get { return s_unscaledTime; }
		}

		// ---- objects ----

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Object> s_others = new List<Object>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_timedDestroy = new List<KeyValuePair<float, Object>>();

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			if (!s_behaviours.Contains(mb)) s_behaviours.Add(mb);
		}

		/// <summary>Objects that are neither GameObjects nor components (ScriptableObject.CreateInstance).</summary>
		internal static void RegisterOther(Object o)
		{
			s_others.Add(o);
		}

		/// <summary>Live objects of the type: components of active objects, active GameObjects, other objects.</summary>
		internal static IEnumerable<Object> FindLive(Type type)
		{
			if (type == typeof(GameObject)) {
				foreach (var go in s_objects.ToArray()) {
					if (go.activeInHierarchy) yield return go;
				}
				yield break;
			}
			if (!typeof(ScriptableObject).IsAssignableFrom(type)) {
				foreach (var go in s_objects.ToArray()) {
					if (!go.activeInHierarchy) continue;
					foreach (var c in go.m_components.ToArray()) {
						if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
					}
				}
			}
			foreach (var o in s_others.ToArray()) {
				if (!o.m_destroyed && type.IsInstanceOfType(o)) yield return o;
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) {
				s_timedDestroy.Add(new KeyValuePair<float, Object>(s_time + t, obj));
				return;
			}
			if (!s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj);
		}

		/// <summary>Destroys the object at once, calling OnDisable/OnDestroy.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			var go = obj as GameObject;
			if (go != null) {
				DestroyGameObject(go);
				return;
			}
			var c = obj as Component;
			if (c != null) {
				if (c is Transform) {
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					return;
				}
				Lifecycle.Destroying(c);
				c.m_destroyed = true;
				if (c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
				var mb = c as MonoBehaviour;
				if (mb != null) s_behaviours.Remove(mb);
				return;
			}
			obj.m_destroyed = true;
			s_others.Remove(obj);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy) {
				// Deactivate the whole tree first so every running behaviour gets OnDisable.
				go.m_activeSelf = false;
				Lifecycle.HierarchyActiveChanged(go, false);
			}
			DestroyTree(go);
			var t = go.m_transform;
			if (t.m_parent != null) {
				t.m_parent.m_children.Remove(t);
				t.m_parent = null;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var child in go.m_transform.m_children.ToArray()) DestroyTree(child.m_gameObject);
			foreach (var c in go.m_components.ToArray()) {
				if (c.m_destroyed) continue;
				Lifecycle.Destroying(c);
				c.m_destroyed = true;
				var mb = c as MonoBehaviour;
				if (mb != null) s_behaviours.Remove(mb);
			}
			go.m_destroyed = true;
			s_objects.Remove(go);
		}

		static void ProcessDestroys()
		{
			if (s_timedDestroy.Count > 0) {
				foreach (var pair in s_timedDestroy.ToArray()) {
					if (pair.Key <= s_time) {
						s_timedDestroy.Remove(pair);
						if (!s_pendingDestroy.Contains(pair.Value)) s_pendingDestroy.Add(pair.Value);
					}
				}
			}
			while (s_pendingDestroy.Count > 0) {
				var list = s_pendingDestroy.ToArray();
				s_pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		// ---- scenes and prefabs ----

		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static readonly List<KeyValuePair<string, AsyncOperation>> s_pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<string, Action<GameObject>> s_prefabs = new Dictionary<string, Action<GameObject>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Registers the builder that Application.LoadLevel(name) runs (it creates the scene's objects).</summary>
		public static void RegisterScene(string name, Action build)
		{
			s_scenes[name] = build;
		}

		/// <summary>
		/// Registers how the prefab that Resources.Load(path) gives is built: build fills a blank
		/// prefab object named after the last path part (add components, set fields, make children
		/// with new GameObject and parent them to it). Like a prefab asset it is not in the scene and
		/// its scripts get no Awake or Update; Instantiate copies it into the scene.
		/// </summary>
		public static void RegisterPrefab(string path, Action<GameObject> build)
		{
			s_prefabs[path] = build;
			Resources.ClearCache();
		}

		static readonly Dictionary<string, Func<Object>> s_resources = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Registers any asset Resources.Load(path) gives (a material, an animator controller, a ScriptableObject...); create is called once per load of the path.</summary>
		public static void RegisterResource(string path, Func<Object> create)
		{
			s_resources[path] = create;
			Resources.ClearCache();
		}

		internal static Func<Object> FindResource(string path)
		{
			Func<Object> create;
			return s_resources.TryGetValue(path, out create) ? create : null;
		}

		internal static Action<GameObject> FindPrefab(string path)
		{
			Action<GameObject> build;
			return s_prefabs.TryGetValue(path, out build) ? build : null;
		}

		internal static bool HasScene(string name)
		{
			return s_scenes.ContainsKey(name);
		}

		/// <summary>Queues a scene load; op is null for Application.LoadLevel (not additive).</summary>
		internal static void QueueLoad(string name, AsyncOperation op)
		{
			s_pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
		}

		static void ProcessLoads()
		{
			while (s_pendingLoads.Count > 0) {
				var load = s_pendingLoads[0];
				s_pendingLoads.RemoveAt(0);
				if (load.Value == null) {
					foreach (var go in s_objects.ToArray()) {
						if (go.m_destroyed || go.m_transform.m_parent != null || go.m_dontDestroyOnLoad) continue;
						DestroyNow(go);
					}
					loadedLevelName = load.Key;
				}
				Action build;
				if (s_scenes.TryGetValue(load.Key, out build)) {
					try {
						build();
					} catch (Exception e) {
						Debug.LogException(e);
					}
				}
				if (load.Value != null) load.Value.m_isDone = true;
			}
		}

		// ---- the frame loop ----

		/// <summary>Runs one frame: scene loads, Start, Update, coroutines and Invoke, LateUpdate, end-of-frame coroutines, destroys.</summary>
		public static void Step()
		{
			if (s_inFrame) throw new InvalidOperationException("Engine.Step called from inside a frame");
			s_inFrame = true;
			try {
				s_mainThread = Thread.CurrentThread.ManagedThreadId;
				double now = s_clock.Elapsed.TotalSeconds;
				if (realTime || Volatile.Read(ref s_pendingRequests) > 0) {
					double due = s_lastFrameClock + deltaTime;
					if (due > now) {
						Thread.Sleep(TimeSpan.FromSeconds(due - now));
						now = s_clock.Elapsed.TotalSeconds;
					}
				}
				s_lastFrameClock = now;
				s_frameCount++;
				s_unscaledTime += deltaTime;
				s_time += deltaTime * s_timeScale;
				Input.BeginFrame();
				ProcessLoads();

				CallStarts();
				foreach (var mb in s_behaviours.ToArray()) {
					if (mb.m_started && Runs(mb)) Messages.Message(mb, "Update");
				}
				Scheduler.RunInvokes();
				Scheduler.Resume(false);
				foreach (var mb in s_behaviours.ToArray()) {
					if (mb.m_started && Runs(mb)) Messages.Message(mb, "LateUpdate");
				}
				Scheduler.Resume(true);
				ProcessDestroys();
				if (quitRequested && !s_quitAnnounced) {
					s_quitAnnounced = true;
					foreach (var mb in s_behaviours.ToArray()) {
						if (!mb.m_destroyed) Messages.Message(mb, "OnApplicationQuit");
					}
				}
			} finally {
				s_inFrame = false;
			}
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_Enabled && mb.m_gameObject.activeInHierarchy;
		}

		static void CallStarts()
		{
			bool any = true;
			while (any) {
				any = false;
				foreach (var mb in s_behaviours.ToArray()) {
					if (mb.m_started || !Runs(mb)) continue;
					mb.m_started = true;
					any = true;
					Messages.Message(mb, "Start");
				}
			}
		}

		/// <summary>Runs n frames.</summary>
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !quitRequested; i++) Step();
		}

		/// <summary>Runs frames until condition holds (checked before each frame) or maxFrames have run; answers whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) {
				if (condition()) return true;
				if (quitRequested) return false;
				Step();
			}
			return condition();
		}

		/// <summary>Taps the screen point with the mouse (button 0): pressed one frame, released the next, then one more frame.</summary>
		public static void Tap(Vector2 screenPosition)
		{
			Input.SetMouse(screenPosition, true);
			Step();
			Input.SetMouse(screenPosition, false);
			Step();
			Step();
		}

		/// <summary>Forgets every object, coroutine, invoke, pending load, input and time (for tests). Settings and registrations stay.</summary>
		public static void Reset()
		{
			foreach (var go in s_objects) {
				go.m_destroyed = true;
				foreach (var c in go.m_components) c.m_destroyed = true;
			}
			s_objects.Clear();
			s_behaviours.Clear();
			foreach (var o in s_others) o.m_destroyed = true;
			s_others.Clear();
			s_pendingDestroy.Clear();
			s_timedDestroy.Clear();
			s_pendingLoads.Clear();
			Scheduler.Reset();
			Input.Reset();
			Resources.ClearCache();
			Application.s_logCallback = null;
			s_time = 0f;
			s_unscaledTime = 0f;
			s_frameCount = 0;
			s_timeScale = 1f;
			s_lastFrameClock = s_clock.Elapsed.TotalSeconds;
			quitRequested = false;
			s_quitAnnounced = false;
			loadedLevelName = string.Empty;
			openedUrls.Clear();
		}
	}
}
