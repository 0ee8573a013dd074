using UnityEngine;

/// <summary>
/// Snaps a grid position to the nearest cell. Halves go to the even neighbour, as Mathf.Round
/// does, so 2.5 gives 2 and 3.5 gives 4.
/// </summary>
public static class VectorRoundingExtensions
{
	/// <summary>
	/// Each coordinate rounded to the nearest whole number, e.g. (2.6, 3.2) gives (3, 3).
	/// </summary>
	public static Vector2 Rounded(this Vector2 v)
	{
		return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
	}

	/// <summary>
	/// The cell the position stands on, with float drift removed: (2.9999, 4.0001) gives (3, 4).
	/// Search code keys its visited sets on these values, so they must compare equal exactly.
	/// </summary>
	public static Vector2 Fixed(this Vector2 v)
	{
		return Rounded(v);
	}
}
