using President;
using President.Models.Defs;
using UnityEngine;

/// <summary>
/// The produce panel of a building: what the building (at its rank) can produce.
/// </summary>
public class PanelItem : BasicPanel
{
	public BuildingDef m_BuildingRank;
	public GameObject m_Building;
}
