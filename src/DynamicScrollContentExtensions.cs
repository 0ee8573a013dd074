using President.Views;
using UnityEngine;

public static class DynamicScrollContentExtensions
{
	/// <summary>
	/// The context held by the object's DynamicScrollContent, or null when it has none. List
	/// elements read their model from here, so they follow later context swaps on the holder.
	/// </summary>
	public static object GetDynamicScrollContext(this GameObject gameObject)
	{
		var content = gameObject.GetComponent<DynamicScrollContent>();
		return content == null ? null : content.context;
	}
}
