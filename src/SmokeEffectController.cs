using UnityEngine;

/// <summary>
/// The puff of smoke over a building that lands in the city. A plain object, so that both
/// Singleton names give the same instance and it exists without a scene object. The art is
/// not part of the program: each puff is a blank object under the building, sized to its
/// shape, gone after PUFF_TIME seconds.
/// </summary>
public class SmokeEffectController
{
	private const float PUFF_TIME = 1f;

	/// <summary>
	/// Number of puffs shown so far.
	/// </summary>
	public int count { get; private set; }

	/// <summary>
	/// Puffs smoke over target, for a building of shape cells. With loop the puff stays until
	/// target goes away.
	/// </summary>
	public void Show(Transform target, Vector2 shape, bool loop)
	{
		if (target == null)
		{
			return;
		}
		count++;
		var go = new GameObject("Smoke " + shape.x + "x" + shape.y);
		go.transform.parent = target;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3(Mathf.Max(1f, (shape.x + shape.y) / 2f), Mathf.Max(1f, (shape.x + shape.y) / 2f), 1f);
		if (!loop)
		{
			Object.Destroy(go, PUFF_TIME);
		}
	}
}
