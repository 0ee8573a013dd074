using System;
using UnityEngine;

//ある程度一般化出来そうなもの
namespace President.GeometryUtils {
	#region LineSegment
	/// <summary>
	/// ３次元線分
	/// </summary>
	public struct LineSegment : IEquatable<LineSegment> {
		/// <summary>
		/// 一つ目の頂点
		/// </summary>
		public Vector3 v1;
		/// <summary>
		/// もう一つの頂点
		/// </summary>
		public Vector3 v2;
		/// <summary>
		/// 点付き
		/// </summary>
		public Point p1, p2;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LineSegment(Point p1, Point p2) {
			this.p1 = p1;
			this.p2 = p2;
			// v1 and v2 copy the positions, so equality and hashing ignore uv and color.
			v1 = p1.pos;
			v2 = p2.pos;
		}

		/// <summary>
		/// 等価性の判定
		/// </summary>
		/// <param name="other"> 比較する対象</param>
		public bool Equals(LineSegment other) {
			return v1 == other.v1 && v2 == other.v2;
		}

		/// <summary>
		/// 等価性の判定
		/// </summary>
		/// <param name="other"> 比較する対象</param>
		public override bool Equals(object other) {
			if(other == null || !(other is LineSegment)) return false;
			return this.Equals((LineSegment)other);
		}

		/// <summary>
		/// ハッシュ
		/// </summary>
		public override int GetHashCode() {
			// The sum gives swapped endpoints the same hash, but Equals needs the same order.
			return v1.GetHashCode() + v2.GetHashCode();
		}

		/// <summary>
		/// 指定された平面とのクロス判定
		/// </summary>
		/// <param name="plane"> クロスさせたい対象の平面</param>
		/// <return> 交差位置 (0.0f～1.0fの重み)</return>
		public float? GetIntersectValue(Plane plane) {
			var pos = -plane.distance * plane.normal;
			var v1Dist = Vector3.Dot(plane.normal, v1-pos);
			var v2Dist = Vector3.Dot(plane.normal, v2-pos);

			//微小値による計算誤差を防ぐ。
			if(Mathf.Abs(v1Dist) < float.Epsilon) v1Dist = 0.0f;
			if(Mathf.Abs(v2Dist) < float.Epsilon) v2Dist = 0.0f;

			// 両端とも平面上にあれば交差していない。
			if(v1Dist == 0.0f && v2Dist == 0) {
				// A segment lying in the plane is never split.
				return null;
			}

			// Only a sign change between the ends counts. An end lying on the plane counts when
			// the other end is off it.
			if((v1Dist >= 0) && (v2Dist < 0) || (v1Dist <= 0) && (v2Dist > 0)) {
				// The weight is v1's share of the total offset. Offsets 2 and -6 give 2 / 8 =
				// 0.25, a quarter of the way from v1 to v2.
				return (Mathf.Abs(v1Dist) / (Mathf.Abs(v1Dist) + Mathf.Abs(v2Dist)));
			}

			return null;


		}

		/// <summary>
		/// 指定された平面とのクロス判定
		/// </summary>
		/// <param name="plane"> クロスさせたい対象の平面</param>
		/// <return> 交差点</return>
		public Point? GetIntersectPoint(Plane plane) {
			var scale = GetIntersectValue(plane);
			if (scale != null) {
				// Blends the full points, so uv and color are interpolated along with position.
				return GetBlendedPoint(scale.Value);
			}

			return null;
		}

		public Point GetBlendedPoint(float value) {
			return Point.Lerp(p1, p2, value);
		}
		/// <summary>
		/// 等価比較
		/// </summary>

		public static bool operator==(LineSegment seg1, LineSegment seg2) {
			if (seg1 == null || seg2 == null) return object.Equals(seg1, seg2);
			return seg1.Equals(seg2);
		}

		/// <summary>
		/// 非等価比較
		/// </summary>

		public static bool operator!=(LineSegment seg1, LineSegment seg2) {
			if (seg1 == null || seg2 == null) return !object.Equals(seg1, seg2);
			return !seg1.Equals(seg2);
		}
	}
	#endregion
}
