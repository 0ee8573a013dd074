// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader and its properties; keeps what is set on it.</summary>
	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();

		internal Material() { }

		public Material(Shader shader)
		{
			m_Shader = shader;
			m_name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Vector2 mainTextureOffset
		{
			get { Vector2 v; return m_offsets.TryGetValue("_MainTex", out v) ? v : Vector2.zero; }
			set { m_offsets["_MainTex"] = value; }
		}

		public Vector2 mainTextureScale
		{
			get { Vector2 v; return m_scales.TryGetValue("_MainTex", out v) ? v : Vector2.one; }
			set { m_scales["_MainTex"] = value; }
		}

		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
		/// <summary>
		/// GetFloat, GetColor, GetVector, SetTexture and GetTexture are private here, though public
		/// in Unity. An unset property reads as 0, white, zero or null.
		/// </summary>
		float GetFloat(string propertyName) { float v; return m_floats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetVector(string propertyName, Vector4 vector) { m_vectors[propertyName] = vector; }
		Vector4 GetVector(string propertyName) { Vector4 v; return m_vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }
		void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
		Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (var p in mat.m_floats) m_floats[p.Key] = p.Value;
			foreach (var p in mat.m_colors) m_colors[p.Key] = p.Value;
			foreach (var p in mat.m_vectors) m_vectors[p.Key] = p.Value;
			foreach (var p in mat.m_textures) m_textures[p.Key] = p.Value;
			foreach (var p in mat.m_offsets) m_offsets[p.Key] = p.Value;
			foreach (var p in mat.m_scales) m_scales[p.Key] = p.Value;
		}
	}

	/// <summary>A shader by name; Find always finds one. Global values and keywords are kept.</summary>
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		internal static readonly Dictionary<string, float> s_globalFloats = new Dictionary<string, float>();
		internal static readonly Dictionary<string, Color> s_globalColors = new Dictionary<string, Color>();
		internal static readonly Dictionary<string, Vector4> s_globalVectors = new Dictionary<string, Vector4>();
		internal static readonly HashSet<string> s_keywords = new HashSet<string>();

		Shader() { }

		public static Shader Find(string name)
		{
			Shader s;
			// Unity's Shader.Find returns null for a shader it does not know. Here any name yields
			// a Shader, made and cached on first use or after the cached one was destroyed.
			if (!s_shaders.TryGetValue(name, out s) || !IsAlive(s)) {
				s = new Shader();
				s.m_name = name;
				s_shaders[name] = s;
			}
			return s;
		}

		public static void SetGlobalFloat(string propertyName, float value) { s_globalFloats[propertyName] = value; }
		public static void SetGlobalColor(string propertyName, Color color) { s_globalColors[propertyName] = color; }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { s_globalVectors[propertyName] = vec; }
		public static void EnableKeyword(string keyword) { s_keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }
	}
}
