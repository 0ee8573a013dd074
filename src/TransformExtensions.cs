using UnityEngine;

/// <summary>
/// Helpers on Transforms: hanging an object under a parent at an offset, and setting one
/// coordinate of the local position.
/// </summary>
public static class TransformExtensions
{
	/// <summary>
	/// Makes the transform a child of parent at localPosition, unrotated and unscaled.
	/// </summary>
	public static void Setup(this Transform transform, Transform parent, Vector3 localPosition)
	{
		transform.parent = parent;
		transform.localPosition = localPosition;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
	}

	public static void SetLocalX(this Transform transform, float x)
	{
		var p = transform.localPosition;
		transform.localPosition = new Vector3(x, p.y, p.z);
	}

	public static void SetLocalY(this Transform transform, float y)
	{
		var p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, y, p.z);
	}

	public static void SetLocalZ(this Transform transform, float z)
	{
		var p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, p.y, z);
	}

	public static void LocalY(this Transform transform, float y)
	{
		SetLocalY(transform, y);
	}

	public static void LocalZ(this Transform transform, float z)
	{
		SetLocalZ(transform, z);
	}
}
