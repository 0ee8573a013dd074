using UnityEngine;

/// <summary>
/// Helpers on GameObjects: finding a component up the hierarchy, moving a hierarchy to a layer,
/// and switching active only when it changes.
/// </summary>
public static class ObjectExtends
{
	/// <summary>
	/// The first T on the object or on one of its parents (inactive ones included), or null.
	/// </summary>
	public static T GetComponentInParents<T>(this GameObject gameObject) where T : Component
	{
		for (var t = gameObject.transform; t != null; t = t.parent)
		{
			var component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		SetLayer(gameObject, layer, true);
	}

	/// <summary>
	/// Puts the object on the layer, and its whole hierarchy when recursive.
	/// </summary>
	public static void SetLayer(this GameObject gameObject, int layer, bool recursive = false)
	{
		gameObject.layer = layer;
		if (!recursive)
		{
			return;
		}
		foreach (Transform child in gameObject.transform)
		{
			SetLayer(child.gameObject, layer, true);
		}
	}

	/// <summary>
	/// SetActive only when the state differs, so an object already in that state is not touched.
	/// </summary>
	public static void SetActiveWeak(this GameObject gameObject, bool active)
	{
		if (gameObject.activeSelf != active)
		{
			gameObject.SetActive(active);
		}
	}

	public static void SetActiveWeak(this Component component, bool active)
	{
		SetActiveWeak(component.gameObject, active);
	}
}
