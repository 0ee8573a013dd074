/*
 * Wraps one gacha prize slot for display. The constructor resolves the slot's building definition
 * once. The getters read count, placement and icon from the slot model or that definition. OnInfo
 * opens an info panel built from the building's last parameter entry.
 */
using UnityEngine;

using President;
using President.Models.Defs;
using President.Models;
using President.Grid;
using President.Models.Apis;
using President.ViewModels;
using President.Views;

namespace Assets.President.ViewModels
{
    public class GachaItemViewModel : ViewModel
	{
		GachaItemModel m_model;
		BuildingDef m_def;

		/// <summary>
		/// A null model leaves both fields null, which gives count 0, zero position, unit scale, a
		/// shown image and no icon.
		/// </summary>
		public GachaItemViewModel( ViewModel vm, GachaItemModel model) : base(vm)
		{
            if( model != null)
            {
                m_model = model;
                m_def = Def<BuildingDef>.Get( model.buildingId);
            }
		}

        public GachaItemModel model { get { return m_model; } }
        public BuildingDef def { get { return m_def; } }

		public int num{ get{ return m_model != null ? m_model.count : 0; } }
        public Vector3 position { get { return m_model != null ? m_model.position : Vector3.zero; } }
        public Vector3 scale { get { return m_model != null ? m_model.scale : Vector3.one; } }
        public bool showBuildingImage { get { return m_model == null || m_model.showBuildingImage; } }

		public SpriteRepresentation image{ get{ return m_def != null ? m_def.icon : null; } }
        
        public void OnInfo()
        {
            BuildingParameterDef last = m_def.GetLastParam();
            InfoWindowViewModel vm = new InfoWindowViewModel(last.GetTemporary());
            PanelManager.Instance.Show<BasicPanel>("InfoWindowPanel", vm);
        }
	}
}
