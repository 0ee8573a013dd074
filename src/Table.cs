/*
 * Lays out instantiated children on a grid in local space. In vertical mode, i % m_numColumns
 * picks the column along X and rows run downward in -Y. Horizontal mode swaps the axes. Add
 * instantiates, parents, marks the layout dirty and repositions, then returns the requested
 * component.
 */
using UnityEngine;
using President;
using System.Collections.Generic;

public class Table : MonoBehaviour
{
	[SerializeField]
	private int m_elementWidth;
	private int m_lastElementWidth;
	
	[SerializeField]
	private int m_elementHeight;
	private int m_lastElementHeight;

	[SerializeField]
	private int m_numColumns = 2;

	[SerializeField]
	private bool m_vertical = true;

	[SerializeField]
	private bool m_reverse = false;

	[SerializeField]
	private bool m_centering;

	private List<GameObject> m_list = new List<GameObject>();

	private bool m_isDirty = false;

	public List<GameObject> List
	{
		get
		{
			return m_list;
		}
	}

	public int ElementHeight
	{
		get
		{
			return m_elementHeight;
		}
	}

	public T Add<T>(GameObject prefab)
		where T : Component
	{
		var go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		m_list.Add(go);
		m_isDirty = true;
		Reposition();
		return go.GetComponent<T>();
	}

	public void Clear()
	{
		// Passes a callback that destroys each element's GameObject to a Clear overload on the
		// list.
		m_list.Clear(x => Destroy(x.gameObject));
	}

	public void SetColumnLength(int length)
	{
		// Does not reposition; the value applies the next time Add lays the table out.
		m_numColumns = length;
	}

	public void SetElementWidth(int width)
	{
		m_elementWidth = width;
	}

	private void Reposition()
	{
		if (!m_isDirty) {
			return;
		}

		var center = Vector2.zero;
		// With centering on and at least two items, an offset built from element size, column
		// count and item count is subtracted from every position.
		if (m_centering && m_list.Count > 1) {
			center.x = m_elementWidth * (!m_vertical ? m_numColumns - 1 : ((m_list.Count - 1) / m_numColumns)) * 0.5f;
			center.y = m_elementHeight * (!m_vertical ? ((m_list.Count - 1) / m_numColumns) : m_numColumns - 1) * 0.5f;
		}

		if (!m_reverse) {
			for (int i = 0 ; i < m_list.Count ; i++) {
				var px = m_elementWidth * (!m_vertical ? i / m_numColumns : i % m_numColumns) - center.x;
				// -i binds before the division, so -i / n truncates toward zero. Example: 2
				// columns, height 50, i = 3 gives py = -50 and px = width × 1.
				var py = m_elementHeight * (!m_vertical ? i % m_numColumns : -i / m_numColumns) - center.y;
				m_list[i].transform.localPosition = new Vector3(px, py, 0);
			}
		} else {
			for (int i = 0 ; i < m_list.Count ; i++) {
				var px = m_elementWidth * (!m_vertical ? i / m_numColumns : i % m_numColumns) - center.x;
				var py = m_elementHeight * (!m_vertical ? i % m_numColumns : -i / m_numColumns) - center.y;
				// Reverse mode assigns the same computed slots to items in reverse list order and
				// mirrors both axes.
				int index = m_list.Count - 1 - i;
				m_list[index].transform.localPosition = new Vector3(-px, -py, 0);
			}
		}
	}
}
