using System;
using UnityEngine;

//ある程度一般化出来そうなもの
namespace President.GeometryUtils {
#region LineSegment
	/// <summary>
	/// ２次元の線分。
	/// </summary>
	public struct LineSegment2 : IEquatable<LineSegment2> {
		/// <summary>
		/// 一つ目の頂点
		/// </summary>
		public readonly Vector2 v1;
		/// <summary>
		/// もう一つの頂点
		/// </summary>
		public readonly Vector2 v2;

		/// <summary>
		/// The first argument becomes v2 and the second becomes v1.
		/// </summary>
		public LineSegment2(Vector2 v2, Vector2 v1) {
			this.v1 = v1;
			this.v2 = v2;
		}

		/// <summary>
		/// 等価性の判定
		/// </summary>
		/// <param name="other"> 比較する対象</param>
		public bool Equals(LineSegment2 other) {
			return v1 == other.v1 && v2 == other.v2;
		}

		/// <summary>
		/// 等価性の判定
		/// </summary>
		/// <param name="other"> 比較する対象</param>
		public override bool Equals(object other) {
			if(!(other is LineSegment2)) return false;
			return this.Equals((LineSegment2)other);
		}

		/// <summary>
		/// ハッシュ
		/// </summary>
		public override int GetHashCode() {
			// XOR gives swapped endpoints the same hash, though Equals still treats them as
			// different.
			return v1.GetHashCode() ^ v2.GetHashCode();
		}

		/// <summary>
		/// 点が線分に対してどっち側に位置しているか
		/// </summary>
		/// <param name="pos"> 対象の点</param>
		/// <returns> true = 線分の進む方向を見て右にある / false = 左にある</returns>
		public bool IsRight(Vector2 pos) {
			Vector2 lineSeg = v2 - v1;
			Vector2 pos_seg = pos - v1;
			// Sign of the 2D cross product. For v1 (0,0), v2 (1,0) and pos (0,1) it is 1, so the
			// result is true. Points on the line give false.
			return (lineSeg.x * pos_seg.y - lineSeg.y * pos_seg.x) > 0;
		}

		/// <summary>
		/// 点から線分上の最短点
		/// </summary>
		/// <param name="pos"> 最近点を探す対象</param>
		public Vector2 Nearest(Vector2 pos) {
			var vec = v2 - v1;
			var vecPos = pos - v1;
			// s is the projection fraction, clamped to the ends. For v1 (0,0), v2 (4,0) and pos
			// (1,3), s is 0.25 and the result is (1,0).
			var s = Vector2.Dot(vec, vecPos) / Vector2.Dot(vec, vec);
			if(s <= 0) return v1;
			if(s >= 1f) return v2;
			return new Vector2(v1.x + s * vec.x, v1.y + s * vec.y);
		}
	}
}
#endregion
