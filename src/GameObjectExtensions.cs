using System.Linq;
using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// The object itself and every object under it, inactive ones included, whose tag is tag.
	/// </summary>
	public static GameObject[] GetGameObjectsByTag(this GameObject gameObject, string tag)
	{
		return gameObject.GetComponentsInChildren<Transform>(true)
			.Where(t => t.gameObject.tag == tag)
			.Select(t => t.gameObject)
			.ToArray();
	}
}
