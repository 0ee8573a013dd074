// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A key of an AnimationCurve: time, value and tangents.</summary>
	[Serializable]
	public struct Keyframe
	{
		float m_Time;
		float m_Value;
		float m_InTangent;
		float m_OutTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	/// <summary>A curve of Hermite segments between keys, clamped outside the first and last key.</summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();

		/// <summary>
		/// This constructor is internal here, while Unity's AnimationCurve(params Keyframe[])
		/// constructor is public. Callers outside this stub can only build a curve with Linear, the
		/// empty constructor and AddKey.
		/// </summary>
		internal AnimationCurve(params Keyframe[] keys)
		{
			if (keys != null) m_Curve.AddRange(keys);
			Sort();
		}

		public AnimationCurve() { }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public int length { get { return m_Curve.Count; } }

		public Keyframe this[int index] { get { return m_Curve[index]; } }

		public int AddKey(Keyframe key)
		{
			for (int i = 0; i < m_Curve.Count; i++) {
				if (m_Curve[i].time == key.time) return -1;
			}
			m_Curve.Add(key);
			Sort();
			return m_Curve.IndexOf(key);
		}

		void Sort()
		{
			m_Curve.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			int n = m_Curve.Count;
			if (n == 0) return 0f;
			if (n == 1 || time <= m_Curve[0].time) return m_Curve[0].value;
			if (time >= m_Curve[n - 1].time) return m_Curve[n - 1].value;
			int i = 0;
			while (i < n - 2 && time > m_Curve[i + 1].time) i++;
			Keyframe k0 = m_Curve[i], k1 = m_Curve[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f) return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float t = (time - k0.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
