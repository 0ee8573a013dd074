using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// An animation of a building's sprite (a bounce when selected, a drop when placed...): curves
	/// over time for the colour, the additive colour, the offset, the scale and the rotation
	/// (degrees about z). A missing curve keeps its neutral value (white, black, zero, one, none).
	/// Its length is the time of the last key of any curve.
	/// </summary>
	public class BuildingAnimation : ScriptableObject
	{
		public AnimationCurve colorR;
		public AnimationCurve colorG;
		public AnimationCurve colorB;
		public AnimationCurve colorA;

		public AnimationCurve addColorR;
		public AnimationCurve addColorG;
		public AnimationCurve addColorB;

		public AnimationCurve positionX;
		public AnimationCurve positionY;
		public AnimationCurve positionZ;

		public AnimationCurve scaleX;
		public AnimationCurve scaleY;
		public AnimationCurve scaleZ;

		public AnimationCurve rotation;

		public float length
		{
			get
			{
				float length = 0f;
				foreach (var curve in new[] { colorR, colorG, colorB, colorA, addColorR, addColorG, addColorB, positionX, positionY, positionZ, scaleX, scaleY, scaleZ, rotation })
				{
					if (curve != null && curve.length > 0)
					{
						length = Mathf.Max(length, curve[curve.length - 1].time);
					}
				}
				return length;
			}
		}

		public Color GetColor(float time)
		{
			return new Color(Evaluate(colorR, time, 1f), Evaluate(colorG, time, 1f), Evaluate(colorB, time, 1f), Evaluate(colorA, time, 1f));
		}

		public Color GetAddColor(float time)
		{
			return new Color(Evaluate(addColorR, time, 0f), Evaluate(addColorG, time, 0f), Evaluate(addColorB, time, 0f), 0f);
		}

		public Vector3 GetPosition(float time)
		{
			return new Vector3(Evaluate(positionX, time, 0f), Evaluate(positionY, time, 0f), Evaluate(positionZ, time, 0f));
		}

		public Vector3 GetScale(float time)
		{
			return new Vector3(Evaluate(scaleX, time, 1f), Evaluate(scaleY, time, 1f), Evaluate(scaleZ, time, 1f));
		}

		public Quaternion GetRotation(float time)
		{
			return Quaternion.Euler(0f, 0f, Evaluate(rotation, time, 0f));
		}

		private static float Evaluate(AnimationCurve curve, float time, float neutral)
		{
			return curve != null && curve.length > 0 ? curve.Evaluate(time) : neutral;
		}
	}
}
