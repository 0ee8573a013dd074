using UnityEngine;

public static class Vector2Extensions
{
	/// <summary>
	/// The vector with z = 0.
	/// </summary>
	public static Vector3 ToVector3(this Vector2 v)
	{
		return new Vector3(v.x, v.y, 0f);
	}
}
