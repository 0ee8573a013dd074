/*
 * Turns one building product item definition into read-only display values for a panel entry: the
 * item's name and icon, a formatted production time, and a fixed empty cost shown in white. Each
 * property reads the stored definition on every access.
 */
using President.Models.Defs;
using President.ViewModels;
using President.Views;
using UnityEngine;

namespace President.ViewModels
{
    public class PanelItemViewModel : ViewModel
    {
        private BuildingProductItemDef m_def;

        public PanelItemViewModel(BuildingProductItemDef def)
        {
            // The definition is not checked for null, so a null one makes the name, icon and time
            // properties throw when read.
            m_def = def;
        }

        public string itemName {
            get {
                return m_def.item.name;
            }
        }

        public SpriteRepresentation iconImage {
            get {
                return m_def.item.icon;
            }
        }

        public string cost {
            get {
                return string.Empty;
            }
        }

        public Color costColor {
            get {
                return Color.white;
            }
        }

        public string productionTime {
            get {
                return TimeFormatter.FormatTimeSpanForBuildingCategoryInfo(m_def.time);
            }
        }
    }
}
