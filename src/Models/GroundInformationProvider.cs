/*
 * Maps a grid cell to a GroundType for terrain checks. The null provider always answers NORMAL.
 * The field-type provider answers NORMAL until SetUp stores an area reference, and after that
 * reads the area's field type at the cell. The extension truncates a Vector2 to ints and then
 * delegates.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	public class NullGroundInformationProvider : IGroundInformationProvider {
		GroundType IGroundInformationProvider.GetAt(int x, int y, bool isCheckSea = false)
		{
			return GroundType.NORMAL;
		}
	}

	public class FieldTypeGroundInfomationProvider : IGroundInformationProvider {
        /// <summary>
        /// This stays null when SetUp is never called or the setting turns ground info off, and
        /// then every lookup returns NORMAL.
        /// </summary>
        Def<AreaDef>.Ref m_area = null;

		GroundType IGroundInformationProvider.GetAt(int x, int y, bool isCheckSea = false)
		{
		    // Sea mode matches the field type name against the marker character and never returns
		    // RIVER. Water mode never returns SEA.
		    if (isCheckSea)
		    {
		        return m_area == null ? GroundType.NORMAL : AreaFieldTypeDef.GetArea(m_area.Value).GetFieldType(x, y).name.IndexOf("海") == -1 ? GroundType.NORMAL : GroundType.SEA;
		    }

		    return m_area == null ? GroundType.NORMAL : (AreaFieldTypeDef.GetArea(m_area.Value).GetFieldType(x, y).isWater ? GroundType.RIVER : GroundType.NORMAL);
		}

		public void SetUp(AreaDef area, AreaSettingModel setting)
		{
			// Returning early keeps any reference stored by an earlier SetUp, because nothing here
			// clears it.
			if (setting.dontUseGroundInfo) return;
			m_area = area.Reference;
		}
	}
	
	static class IGroundInformationProviderExtensions
	{
		public static GroundType GetAt(this IGroundInformationProvider ground, Vector2 vec, bool isCheckSea = false)
		{
			// The int casts truncate toward zero, so (2.9, -0.5) queries cell (2, 0).
			return ground.GetAt((int)vec.x, (int)vec.y, isCheckSea);
		}
	}
}
