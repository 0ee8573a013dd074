// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;

namespace UnityEngine
{
	/// <summary>A 4x4 transformation matrix (column vectors, as in Unity).</summary>
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 identity
		{
			get
			{
				var m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		public float this[int index]
		{
			get
			{
				switch (index) {
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index) {
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			var m = new Matrix4x4();
			m.m00 = v.x;
			m.m11 = v.y;
			m.m22 = v.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			var r = Rotation(q);
			var m = new Matrix4x4();
			m.m00 = r.m00 * s.x; m.m01 = r.m01 * s.y; m.m02 = r.m02 * s.z; m.m03 = pos.x;
			m.m10 = r.m10 * s.x; m.m11 = r.m11 * s.y; m.m12 = r.m12 * s.z; m.m13 = pos.y;
			m.m20 = r.m20 * s.x; m.m21 = r.m21 * s.y; m.m22 = r.m22 * s.z; m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		static Matrix4x4 Rotation(Quaternion q)
		{
			float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
			float xx = q.x * x, yy = q.y * y, zz = q.z * z;
			float xy = q.x * y, xz = q.x * z, yz = q.y * z;
			float wx = q.w * x, wy = q.w * y, wz = q.w * z;
			var m = new Matrix4x4();
			m.m00 = 1f - (yy + zz); m.m10 = xy + wz; m.m20 = xz - wy;
			m.m01 = xy - wz; m.m11 = 1f - (xx + zz); m.m21 = yz + wx;
			m.m02 = xz + wy; m.m12 = yz - wx; m.m22 = 1f - (xx + yy);
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new Matrix4x4();
			for (int row = 0; row < 4; row++) {
				for (int col = 0; col < 4; col++) {
					float sum = 0f;
					for (int k = 0; k < 4; k++) sum += a[row, k] * b[k, col];
					r[row, col] = sum;
				}
			}
			return r;
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z + m03,
				m10 * v.x + m11 * v.y + m12 * v.z + m13,
				m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		/// <summary>The inverse (Gauss-Jordan); a singular matrix gives all zeros, as in Unity.</summary>
		public Matrix4x4 inverse
		{
			get
			{
				var a = new double[4, 8];
				for (int r = 0; r < 4; r++) {
					for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
					a[r, r + 4] = 1.0;
				}
				for (int col = 0; col < 4; col++) {
					int pivot = col;
					for (int r = col + 1; r < 4; r++) {
						if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
					}
					if (Math.Abs(a[pivot, col]) < 1e-12) return new Matrix4x4();
					if (pivot != col) {
						for (int c = 0; c < 8; c++) {
							double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t;
						}
					}
					double p = a[col, col];
					for (int c = 0; c < 8; c++) a[col, c] /= p;
					for (int r = 0; r < 4; r++) {
						if (r == col) continue;
						double f = a[r, col];
						if (f == 0.0) continue;
						for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
					}
				}
				var m = new Matrix4x4();
				for (int r = 0; r < 4; r++) {
					for (int c = 0; c < 4; c++) m[r, c] = (float)a[r, c + 4];
				}
				return m;
			}
		}

		public override string ToString()
		{
			return string.Format("{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
	}
}
