using UnityEngine;

/// <summary>
/// A grid offset turned the way a building turns: rotation swaps width and depth, so the
/// offset's x and y swap too.
/// </summary>
public static class VectorRotationExtensions
{
	/// <summary>
	/// (y, x) when rotation is set, e.g. (2, 5) gives (5, 2); otherwise the vector unchanged.
	/// </summary>
	public static Vector2 Rotate(this Vector2 v, bool rotation)
	{
		return rotation ? new Vector2(v.y, v.x) : v;
	}
}
