using UnityEngine;

/// <summary>
/// Helpers on Transforms that set one scale axis, the world z, or a whole position or scale.
/// The Update* methods write only when the value differs, so a caller that sets the same value
/// every frame leaves the transform untouched.
/// </summary>
public static class TransformUpdateExtensions
{
	/// <summary>
	/// Moves the transform to z in world space, keeping its world x and y.
	/// </summary>
	public static void SetZ(this Transform transform, float z)
	{
		var p = transform.position;
		transform.position = new Vector3(p.x, p.y, z);
	}

	/// <summary>
	/// Sets the local x scale, keeping y and z.
	/// </summary>
	public static void ScaleX(this Transform transform, float x)
	{
		var s = transform.localScale;
		transform.localScale = new Vector3(x, s.y, s.z);
	}

	public static void UpdatePosition(this Transform transform, Vector3 position)
	{
		if (transform.position != position)
		{
			transform.position = position;
		}
	}

	public static void UpdateLocalPosition(this Transform transform, Vector3 localPosition)
	{
		if (transform.localPosition != localPosition)
		{
			transform.localPosition = localPosition;
		}
	}

	public static void UpdateLocalScale(this Transform transform, Vector3 localScale)
	{
		if (transform.localScale != localScale)
		{
			transform.localScale = localScale;
		}
	}
}
