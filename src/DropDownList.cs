using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list that drops down under its control: entries are instances of a prefab stacked
/// downward from Content (the list's own object when not set), Spacing apart.
/// </summary>
public class DropDownList : MonoBehaviour
{
	public Transform Content;
	public float Spacing = 40f;

	private readonly List<GameObject> m_entries = new List<GameObject>();

	/// <summary>
	/// Adds an entry made from prefab at the bottom and returns its T component (added when the
	/// prefab has none).
	/// </summary>
	public T Add<T>(GameObject prefab) where T : Component
	{
		var root = Content != null ? Content : transform;
		var entry = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("Entry");
		entry.transform.parent = root;
		entry.transform.localScale = Vector3.one;
		entry.transform.localPosition = new Vector3(0f, -Spacing * m_entries.Count, 0f);
		entry.SetActive(true);
		m_entries.Add(entry);
		var component = entry.GetComponent<T>();
		return component != null ? component : entry.AddComponent<T>();
	}

	/// <summary>
	/// Removes every entry.
	/// </summary>
	public void Clear()
	{
		foreach (var entry in m_entries)
		{
			if (entry != null)
			{
				Destroy(entry);
			}
		}
		m_entries.Clear();
	}
}
