/*
 * Presents one stored building for the convert storage panel. It resolves the building's parameter
 * definition from the recycle record's building id and level, and derives the name, icon, stored
 * count, footprint sprite, effect range and level text from it. Whether the building can be taken
 * comes from the record's enable flag.
 */
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.ViewModels.PanelStorage {
	public partial class BuildingRecycleViewModel : ContentRecycleViewModel {
		private RecycleModel m_recycle;
		private BuildingParameterDef m_param;

		public BuildingRecycleViewModel(PanelExpansionConvertStorageViewModel parent, RecycleModel recycle)
			: base(parent) {
			m_recycle = recycle;
			m_param = BuildingParameterDef.Get(Def<BuildingDef>.SafeGet(recycle.buildingId), recycle.level);
		}

		/// <summary>
		/// Same footprint table as the development view, and gridSprite puts the shorter side in
		/// the tens digit, so a 3x2 building looks up 23.
		/// </summary>
		private static Dictionary<int, string> s_gridSprites = new Dictionary<int, string>() {
			{   11, "CB_UI_Sign_Grid01_A_001" },
			{   12, "CB_UI_Sign_Grid02_A_001" },
			{   13, "CB_UI_Sign_Grid09_A_001" },
			{   22, "CB_UI_Sign_Grid03_A_001" },
			{   23, "CB_UI_Sign_Grid04_A_001" },
			{   24, "CB_UI_Sign_Grid08_A_001" },
			{   33, "CB_UI_Sign_Grid05_A_001" },
			{   34, "CB_UI_Sign_Grid06_A_001" },
			{   44, "CB_UI_Sign_Grid07_A_001" },
			{   48, "CB_UI_Sign_Grid10_A_001" },
		};

		// View用 プロパティ
		public RecycleModel recycle { get { return m_recycle; } }
		public BuildingParameterDef model { get { return m_param; } }
		public override string name { get { return m_param.building.name; } }
		public override SpriteRepresentation image { get { return m_param.building.icon; } }
		public override string description { get { return string.Empty; } }
		public override int num { get { return m_recycle.count; } }
		public override bool hasInfo { get { return true; } }
		public override bool hasDesc { get { return true; } }
		public override bool isNew { get { return false; } }
		/// <summary>
		/// A new description view model is created on every read.
		/// </summary>
		public ViewModel desc { get { return new BuildingDescriptionViewModel(this, m_param); } }
		public bool isSR { get { return m_param.building.activeSkill != null; } }
		public override string gridSprite {
			get {
				Vector2 shape = m_param.building.shape;
				if (shape.y < shape.x) { shape = new Vector2(shape.y, shape.x); }
				int key = Round.ToInt(shape.x * 10) + Round.ToInt(shape.y);
				return !s_gridSprites.ContainsKey(key) ? "__INVALID" : s_gridSprites[key];
			}
		}
		/// <summary>
		/// Reports the effect area size when the definition provides one; otherwise each axis is
		/// the effect range doubled plus the shape.
		/// </summary>
		public string range {
			get {
				if (m_param is IBuildingModel) {
					var iarea = (RectArea)(((IBuildingModel)m_param).GetEffectArea());
					return string.Format("{0}x{1}", iarea.width, iarea.height);
				}
				var erange = m_param.GetEffectRange();
				var shape = m_param.GetShape(false);
				return string.Format("{0}x{1}", (erange.x * 2 + shape.x), (erange.y * 2 + shape.y));
			}
		}
		/// <summary>
		/// Only an enable value of exactly 1 allows conversion, and any other value shows the
		/// description below.
		/// </summary>
		public override bool takeable { get { return recycle.enable == 1; } }
		public override string takeableDescription { get { return "この建物はキューブ化できません"; } }
		public override string level {
			get {
				return "Lv." + m_param.level;
			}
		}

		public string expire { get { return string.Empty; } }
	}
}
