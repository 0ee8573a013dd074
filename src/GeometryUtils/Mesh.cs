/*
 * Triangle-list mesh that can be cut by planes and written back to a Unity mesh. Triangles come
 * from a Unity mesh or a given list. Devide replaces each triangle with two crossed edges by three
 * smaller ones, and DevideCompletely also sorts the pieces into two meshes by which side of the
 * plane their centers lie on. Bake merges equal points into shared vertices and rebuilds the Unity
 * mesh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//ある程度一般化出来そうなもの
namespace President.GeometryUtils {
	#region Mesh
	public class Mesh {
		/// <summary>
		/// 保持している三角形のリスト
		/// </summary>
		LinkedList<Triangle> m_triangles = new LinkedList<Triangle>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Mesh(UnityEngine.Mesh mesh) {
			AcquireMesh(mesh);
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Mesh(IEnumerable<Triangle> triangles) {
			m_triangles = new LinkedList<Triangle>(triangles);
		}

		/// <summary>
		/// 三角形の数
		/// </summary>
		public int length {
			get { return m_triangles.Count; }
		}

		/// <summary>
		/// 最下層の位置
		/// </summary>
		/// <returns></returns>
		public float GetBottom() {
			// Needs at least one triangle, since Min throws on an empty sequence.
			return m_triangles.SelectMany(x => x.points).Select(x => x.pos.y).Min();
		}

		/// <summary>
		/// UnityのMeshインスタンスから補完する。
		/// </summary>
		private void AcquireMesh(UnityEngine.Mesh mesh) {
			var vertices = mesh.vertices;
			var uvs = mesh.uv;
			var colors = mesh.colors;
			var triangles = mesh.triangles;

			// Every three indices form one triangle; leftover indices past a multiple of three are
			// ignored.
			for (int i = 0; i < triangles.Length / 3; i++) {
				int first = i * 3;
				Triangle tri = new Triangle(
					vertices, uvs, colors,
					triangles[first], triangles[first + 1], triangles[first + 2]);
				m_triangles.AddLast(tri);
			}
		}

		IEnumerable<Triangle> SelectDevidedTriangles(Plane plane) {
			return m_triangles.SelectMany(x => x.GetDevidedTriangles(plane));
		}


		/// <summary>
		/// 指定された平面で分ける。
		/// </summary>
		public void Devide(Plane plane) {
			var devidedTriangles = new LinkedList<Triangle>(SelectDevidedTriangles(plane));
			m_triangles = devidedTriangles;
		}

		/// <summary>
		/// 指定された平面で２分割する。
		/// </summary>
		public List<President.GeometryUtils.Mesh> DevideCompletely(Plane plane) {
			var mesh1 = new LinkedList<Triangle>();
			var mesh2 = new LinkedList<Triangle>();

			foreach(var tri in SelectDevidedTriangles(plane)) {
				// The first mesh gets pieces whose center is on the plane's positive side, the
				// second everything else.
				if(plane.GetSide(tri.center)) {
					mesh1.AddLast(tri);
				}
				else {
					mesh2.AddLast(tri);
				}
			}

			List<GeometryUtils.Mesh> ret = new List<Mesh>();
			ret.Add(new Mesh(mesh1));
			ret.Add(new Mesh(mesh2));
			return ret;
		}

		/// <summary>
		/// 指定したメッシュに変換する。
		/// </summary>
		public void Bake(UnityEngine.Mesh mesh) {
			int cnt = 0;
			// Points count as one vertex only when position, uv and color all match; e.g. two
			// triangles sharing an edge give 4 vertices and 6 indices.
			Dictionary<Point, int> pointToIndex = new Dictionary<Point, int>();
			var points = m_triangles.SelectMany(x => x.points).ToArray();
			foreach(var p in points) {
				if(!pointToIndex.ContainsKey(p)) pointToIndex[p] = cnt++;
			}
			Point[] verPoints = pointToIndex.Keys.ToArray();
			// Cleared first so the new vertex arrays aren't checked against the old triangle
			// indices.
			mesh.Clear();
			mesh.vertices = verPoints.Select(x => x.pos).ToArray();
			mesh.colors = verPoints.Select(x => x.color).ToArray();
			mesh.uv = verPoints.Select(x => x.uv).ToArray();
			// Indices follow the original point order, so each triangle keeps its winding.
			mesh.triangles = points.Select(x => pointToIndex[x]).ToArray();
		}
	}


	public struct Point : IEquatable<Point> {
		public Vector3 pos;
		public Vector2 uv;
		public Color color;

		public Point(Vector3 pos, Vector2 uv, Color color) {
			this.pos = pos;
			this.uv = uv;
			this.color = color;
		}

		public static Point Lerp(Point p1, Point p2, float val) {
			return new Point(
				Vector3.Lerp(p1.pos, p2.pos, val),
				Vector2.Lerp(p1.uv, p2.uv, val),
				Color.Lerp(p1.color, p2.color, val));
		}

		public bool Equals(Point other) {
			return pos == other.pos && uv == other.uv && color == other.color;
		}

		public override int GetHashCode() {
			return pos.GetHashCode() + uv.GetHashCode() + color.GetHashCode();
		}
	}

		static class IntersectionExtensions {
		public static bool IsValid(this KeyValuePair<LineSegment, float?> inter) {
			return inter.Value != null;
		}
		/// <summary>
		/// Only valid after IsValid is true, because Value.Value throws on a null weight.
		/// </summary>
		public static Point GetBlendedPoint(this KeyValuePair<LineSegment, float?> inter) {
			var seg = inter.Key;
			return seg.GetBlendedPoint(inter.Value.Value);
		}
	}

	/// <summary>
	/// 頂点と頂点カラー、および法線を持った三角形。
	/// </summary>
	public struct Triangle {
		/// <summary>
		/// 頂点
		/// </summary>
		Point[] m_points;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Triangle(Vector3[] vertices, Vector2[] uvs, Color[] colors, int idx1, int idx2, int idx3) {
			m_points = new Point[3];
			// A mesh without colors gets a default color array so every index still finds a color.
			if (colors.Length == 0) {
				colors = new Color[vertices.Length];
			}
			m_points[0] = new Point(vertices[idx1], uvs[idx1], colors[idx1]);
			m_points[1] = new Point(vertices[idx2], uvs[idx2], colors[idx2]);
			m_points[2] = new Point(vertices[idx3], uvs[idx3], colors[idx3]);
		}

		public Triangle(Point p1, Point p2, Point p3) {
			m_points = new Point[3];
			m_points[0] = p1;
			m_points[1] = p2;
			m_points[2] = p3;
		}

		public IEnumerable<Point> points {
			get {
				return m_points;
			}
		}
		public Vector3 center {
			get {
				return (m_points[0].pos + m_points[1].pos + m_points[2].pos) / 3f;
			}
		}

		IEnumerable<LineSegment> GetLineSegments() {
			yield return new LineSegment(m_points[0], m_points[1]);
			yield return new LineSegment(m_points[1], m_points[2]);
			yield return new LineSegment(m_points[2], m_points[0]);
		}

		public IEnumerable<Triangle> GetDevidedTriangles(Plane plane) {
			var crosses = GetLineSegments().Select(x => new KeyValuePair<LineSegment, float?>(x, x.GetIntersectValue(plane))).ToArray();

			for (int i = 0; i < 3; i++) {
				var c1 = crosses[i];
				// c1 is edge i (point i to i+1) and c2 is edge i+1, so both crossing means point
				// i+1 is alone on one side of the plane.
				var c2 = crosses[(i + 1) % 3];
				if (c1.IsValid() && c2.IsValid()) {
					// This is the corner cut off at point i+1; the next two triangles cover the
					// four-sided remainder.
					yield return new Triangle(
						m_points[(i + 1) % 3],
						c2.GetBlendedPoint(),
						c1.GetBlendedPoint());
					yield return new Triangle(
						m_points[(i + 2) % 3],
						c1.GetBlendedPoint(),
						c2.GetBlendedPoint());
					yield return new Triangle(
						m_points[(i + 2) % 3],
						m_points[i],
						c1.GetBlendedPoint());
					yield break;
				}
			}

			// When no two adjacent edges cross, the triangle is returned unchanged.
			yield return this;
		}
	}
	#endregion
}
