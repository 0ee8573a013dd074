using System;
using President.Models.Defs;
using UnityEngine;

/// <summary>
/// A stack of one kind of building in the storage bar: the building and how many are stored.
/// A tap selects it, a drag pulls one out towards the city (SelectBuilding gets which).
/// CountUp plays one coming back into the stack, Drop the last one leaving it.
/// </summary>
public class StorageBuildingButton : DragButton
{
	[SerializeField]
	private TextMesh m_count;

	private int m_countValue;

	public BuildingParameterDef Building { get; set; }

	public Action<StorageBuildingButton, bool> SelectBuilding;

	public int Count
	{
		get { return m_countValue; }
		set
		{
			m_countValue = value;
			if (m_count != null)
			{
				m_count.SetText(value.ToString());
			}
		}
	}

	public void CountUp()
	{
		Count = Count + 1;
	}

	public void Drop()
	{
		Count = 0;
		gameObject.SetActive(false);
	}

	public override void OnMove(Vector2 beginPosition, Vector2 position)
	{
		var wasDragging = m_isDrag;
		base.OnMove(beginPosition, position);
		if (!wasDragging && m_isDrag && SelectBuilding != null)
		{
			SelectBuilding(this, true);
		}
	}

	public override void OnRelease(Vector2 position)
	{
		var dragged = m_isDrag;
		base.OnRelease(position);
		if (!dragged && SelectBuilding != null)
		{
			SelectBuilding(this, false);
		}
	}
}
