// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shape rays can hit. Subclasses give a box in the object's local space.</summary>
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>The local box the collider covers, or false when it has none.</summary>
		internal virtual bool LocalBox(out Bounds box)
		{
			box = new Bounds();
			return false;
		}

	}

	/// <summary>A box given by centre and size in the object's local space.</summary>
	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override bool LocalBox(out Bounds box)
		{
			box = new Bounds(m_Center, m_Size);
			return true;
		}
	}

	/// <summary>A mesh collider; rays are tested against its mesh's bounds.</summary>
	public sealed class MeshCollider : Collider
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		internal override bool LocalBox(out Bounds box)
		{
			box = m_Mesh != null ? m_Mesh.bounds : new Bounds();
			return m_Mesh != null;
		}
	}

	/// <summary>What a ray hit.</summary>
	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
	}

	/// <summary>
	/// Ray casts against the enabled colliders of active objects: each collider's local box is
	/// tested in the collider's own space, so rotation and scale of the transform count.
	/// </summary>
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);

		internal static Bounds TransformBounds(Matrix4x4 m, Bounds local)
		{
			Vector3 c = local.center, e = local.extents;
			Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			Vector3 max = -min;
			for (int i = 0; i < 8; i++) {
				var corner = new Vector3(c.x + ((i & 1) != 0 ? e.x : -e.x), c.y + ((i & 2) != 0 ? e.y : -e.y), c.z + ((i & 4) != 0 ? e.z : -e.z));
				var w = m.MultiplyPoint3x4(corner);
				min = Vector3.Min(min, w);
				max = Vector3.Max(max, w);
			}
			var b = new Bounds();
			b.SetMinMax(min, max);
			return b;
		}

		static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (var o in Engine.FindLive(typeof(Collider))) {
				var col = (Collider)o;
				if (!col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
				Bounds box;
				if (!col.LocalBox(out box)) continue;
				var toWorld = col.transform.localToWorldMatrix;
				var toLocal = toWorld.inverse;
				// A collider scaled to nothing has no inverse (all zeros): no ray hits it.
				if (toLocal.m33 == 0f) continue;
				Vector3 localOrigin = toLocal.MultiplyPoint3x4(ray.origin);
				Vector3 localDir = toLocal.MultiplyVector(ray.direction);
				if (radius > 0f) {
					// Grow the box by the radius, measured in the collider's local units.
					Vector3 s = col.transform.lossyScale;
					box.extents += new Vector3(radius / NonZero(s.x), radius / NonZero(s.y), radius / NonZero(s.z));
				}
				float localT;
				if (!box.IntersectRay(new Ray(localOrigin, localDir), out localT)) continue;
				Vector3 localHit = localOrigin + localDir.normalized * localT;
				Vector3 worldHit = toWorld.MultiplyPoint3x4(localHit);
				float distance = Vector3.Dot(worldHit - ray.origin, ray.direction);
				if (distance > maxDistance) continue;
				hits.Add(new RaycastHit { m_Collider = col, m_Point = worldHit, m_Distance = distance });
			}
			return hits;
		}

		static float NonZero(float f)
		{
			f = Math.Abs(f);
			return f < 1e-6f ? 1f : f;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}


		/// <summary>The nearest hit.</summary>
		static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (var hit in Cast(ray, 0f, maxDistance, layerMask)) {
				if (!found || hit.distance < hitInfo.distance) {
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return Cast(ray, 0f, maxDistance, layerMask).ToArray();
		}

		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask)
		{
			return Cast(ray, radius, maxDistance, layerMask).ToArray();
		}
	}
}
