/*
 * Presents one building development entry for the building development panel. The constructor
 * resolves the building's parameter definition once and turns the development's coin, gold, point
 * and item costs into one price view model per cost entry. The properties then derive display
 * text, development state flags, delivery and time progress, and whether the lab level allows
 * production.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using President.Models;
using President.Models.Defs;

namespace President.ViewModels.PanelStorage {
	public class BuildingDevViewModel : ContentDevViewModel {
		private BuildingLaboModel m_labo;
		private DevelopBuildingModel m_dev;
		protected PriceModel m_price;
		protected List<BuildingDevelopmentPriceViewModel> m_needPrice;
		private BuildingParameterDef m_param;

		public BuildingDevViewModel(PanelBuildingDevelopmentViewModel parent, DevelopBuildingModel dev, BuildingLaboModel labo) : base(parent) {
			m_dev = dev;
			m_labo = labo;

			m_param = Def<BuildingParameterDef>.SafeGet(dev.buildingParamId);

			m_price = new PriceModel(dev.needCoin, dev.needGold, dev.needPoint, dev.needItems);
			// Each price entry keeps its own delivered count, and currentDeliveryCount sums these
			// counts as fractions.
			m_needPrice = m_price.GetPriceSpriteRepresentations()
				.Select((x) => { return new BuildingDevelopmentPriceViewModel(x, null, m_dev, null); })
				.ToList();

			this.progressImmediate = true;
		}
		/// <summary>
		/// Keys are the footprint's shorter side times ten plus its longer side, as computed in
		/// gridSprite, and only the listed footprints have a sprite.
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

		// Property
		public DevelopBuildingModel dev { get { return m_dev; } }
		public BuildingParameterDef model { get { return m_param; } }
		public override string name { get { return m_param.building.name; } }
		public override SpriteRepresentation image { get { return m_param.building.icon; } }
		public override string description { get { return string.Empty; } }
		public override int num { get { return 1; } }
		public override bool hasInfo { get { return true; } }
		public override bool hasDesc { get { return true; } }
		public override bool isNew { get { return m_dev.isNew; } }
		public bool isSR { get { return m_param.building.activeSkill != null; } }
		public bool isLocked { get { return false; } }
		/// <summary>
		/// isLocked is always false, so these two flags split an in-progress development by
		/// isCompletable into still running or ready to complete.
		/// </summary>
		public bool isDevlopping { get { return !isLocked && m_dev.isdeveloping && !m_dev.isCompletable; } }
		public bool isDevlopCompletable { get { return !isLocked && m_dev.isdeveloping && m_dev.isCompletable; } }
		public bool isNowDevlopping { get { return m_dev.isdeveloping; } }

		#region 開発進捗データ
		/// <summary>
		/// A fully delivered price entry adds 1 and a half delivered one adds 0.5.
		/// </summary>
		public float currentDeliveryCount { get { return m_needPrice.Select(x => x.deliveriedCount / (float)x.num).Sum(); } }
		public float totalDeliveryCount { get { return m_needPrice.Count; } }
		public bool progressImmediate { get; set; }
		/// <summary>
		/// Example: two entries, one fully and one half delivered, give 1.5 * 100 / 2 = 75, shown
		/// as "75%", and flooring turns 99.9 into 99%.
		/// </summary>
		public string currentDeliveryPercent { get { return string.Format("{0:D}%", Mathf.FloorToInt((currentDeliveryCount * 100) / totalDeliveryCount)); } }
		public TimeSpan remainingTime { get { return m_dev.remainingTime; } }
		public float currentTimeCount { get { return (float)(TimeProvider.time - m_dev.developmentAt).TotalSeconds; } }
		public float totalTimeCount { get { return (float)m_dev.developmentTime.TotalSeconds; } }
		#endregion

		public override string gridSprite {
			get {
				Vector2 shape = m_param.building.shape;
				// Orienting x to the shorter side lets both orientations share a sprite: a 2x1
				// building becomes 1x2 and gives key 1*10 + 2 = 12. Footprints not in the table
				// return "__INVALID".
				if (shape.y < shape.x) { shape = new Vector2(shape.y, shape.x); }
				int key = Round.ToInt(shape.x * 10) + Round.ToInt(shape.y);
				return !s_gridSprites.ContainsKey(key) ? "__INVALID" : s_gridSprites[key];
			}
		}
		public string range {
			get {
				// Definitions that expose an effect area report its rectangle size directly.
				// Others add the effect range on both sides of the footprint, so a range of (1,1)
				// around a 2x2 shape reads "4x4".
				if (m_param is IBuildingModel) {
					var iarea = (RectArea)(((IBuildingModel)m_param).GetEffectArea());
					return string.Format("{0}x{1}", iarea.width, iarea.height);
				}

				Vector2 erange = m_param.GetEffectRange();
				Vector2 shape = m_param.GetShape(false);
				return string.Format("{0}x{1}", (erange.x * 2 + shape.x), (erange.y * 2 + shape.y));
			}
		}
		public override bool takeable {
			get {
				// With no lab the entry is not takeable, and the lab level must reach the
				// development level, so a level 2 lab cannot take a level 3 development.
				if (m_labo == null) { return false; }
				if (m_labo.level < m_dev.level) { return false; }
				return true;
			}
		}
		public override string takeableDescription {
			get {
				return "現在の生産レベルでは生産できません";
			}
		}
		public override string level { get { return string.Empty; } }
		public bool isDevLevel2 { get { return m_dev.level >= 2; } }
		public bool isDevLevel3 { get { return m_dev.level >= 3; } }
		public bool isDevLevel4 { get { return m_dev.level >= 4; } }
		public bool isDevLevel5 { get { return m_dev.level >= 5; } }
		/// <summary>
		/// The isDevLevelN flags are cumulative thresholds, while isLevelLimit turns true only
		/// above level 5.
		/// </summary>
		public bool isLevelLimit { get { return m_dev.level > 5; } }
		public string devLevel { get { return m_dev.level.ToString(); } }
	}
}
