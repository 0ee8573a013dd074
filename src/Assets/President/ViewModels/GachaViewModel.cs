/*
 * Drives a gacha banner screen. Cost and images come straight from the gacha model, while a
 * featured prize rotates every six seconds through a list built by the constructor. OnChange
 * advances the rotation and restarts the countdown read through changeTime. selectedIndex and the
 * selected getters describe the prize at m_selectedIndex, and selectedIndex locates it among the
 * grid rows from GetItemByRow.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using President;
using President.Models.Defs;
using President.Models;
using President.ViewModels;
using System;

namespace Assets.President.ViewModels
{
    public class GachaViewModel : ViewModel
	{
        public enum GachaType
        {
            NORMAL,
            EVENT,
        }

		GachaModel m_model;
        /// <summary>
        /// Holds prizes with a positive featuredOrder in ascending order, unless the constructor's
        /// fallback fills the list instead.
        /// </summary>
        public List<GachaItemModel> m_featureOrder;
        GachaType m_type;

        /// <summary>
        /// Position in m_featureOrder of the shown prize; this differs from selectedIndex, which is
        /// a grid row.
        /// </summary>
        public int m_selectedIndex = 0;
		float m_changeTime;

        public Command OnSelect;

		public GachaViewModel( GachaModel model, GachaType type = GachaType.NORMAL, ViewModel parent = null) : base( parent)
		{
			m_model = model;
            m_type = type;

            // The first switch is due six seconds after construction, measured in real time so it
            // is unaffected by the time scale.
            m_changeTime = Time.realtimeSinceStartup + 6f;

            m_featureOrder = model.gachaItems
                .Where(i => i.featuredOrder > 0)
                .OrderBy(i => i.featuredOrder).ToList();
            // Fallback is the first weekly prize, then the first two monthly prizes. The sets
            // always hold 18 slots, but a slot without a prize has no model and is skipped.
            if( m_featureOrder.Count == 0)
            {
                if( weeklySet != null && weeklySet.items.Count > 0 && weeklySet.items[0].model != null)
                {
                    m_featureOrder.Add(weeklySet.items[0].model);
                }
                if (monthlySet != null && monthlySet.items.Count > 0 && monthlySet.items[0].model != null)
                {
                    m_featureOrder.Add(monthlySet.items[0].model);
                }
                if (monthlySet != null && monthlySet.items.Count > 1 && monthlySet.items[1].model != null)
                {
                    m_featureOrder.Add(monthlySet.items[1].model);
                }
            }

            if( model.bonus != null)
            {
                this.bonus = new GachaItemViewModel(this, model.bonus);
                this.bonusPos = model.bonusPos;
                this.bonusScale = model.bonusScale;
            }
        }

		public GachaModel model{ get{ return m_model; } }

		public bool isNormal { get { return m_type == GachaType.NORMAL; } }
		public bool isEvent { get { return m_type == GachaType.EVENT; } }
		
		public string title{ get{ return m_model.gachaName; } }
		public string end{ get{ return LanguageHelper.FormatDateTime( m_model.endDateTime); } }
        public SpriteRepresentation sprite{ get{ return SpriteRepresentation.Common( m_model.bannerImg); } }
        public SpriteRepresentation buttonImage { get { return SpriteRepresentation.Common( m_model.buttonImg); } }
        public int cost { get { return isGold ? m_model.needGold : m_model.needItem.count; } }
        /// <summary>
        /// A cost of three or more digits takes the first offset, so 99 uses the second offset and
        /// 100 the first.
        /// </summary>
        public Vector3 costPos { get { return cost >= 100 ? new Vector3(-22.9f, -11.8f, -22.8f) : new Vector3( -33.6f, -2.7f, -20); } }
        public SpriteRepresentation icon { get { return m_model.icon; } }
		public bool isGold{ get { return !m_model.isItemGacha; } }
        /// <summary>
        /// The two terms flags never both hold, and both are false for an item gacha.
        /// </summary>
        public bool enableOldTermsOfUse { get { return isGold && ConstantsDef.Instance.enableGachaProbability == false; } }
        public bool enableGachaProbabity { get { return isGold && ConstantsDef.Instance.enableGachaProbability; } }
        public string description{ get{ return model.description; } }
        /// <summary>
        /// Each read builds a fresh 18-slot set view model; the weekly set is gachaSets[0] and the
        /// monthly set gachaSets[1], or null when absent.
        /// </summary>
        public GachaSetViewModel weeklySet { get { return m_model.gachaSets.Count <= 0 ? null : new GachaSetViewModel(m_model.gachaSets[0]); } }
        public GachaSetViewModel monthlySet { get { return m_model.gachaSets.Count <= 1 ? null : new GachaSetViewModel(m_model.gachaSets[1]); } }
        /// <summary>
        /// Row 0 lists weekly prizes with a positive count. Rows 1 and 2 split monthly prizes by
        /// their index in the full list, so with monthly prizes at indices 0 to 3, row 1 gets 0 and
        /// 2 and row 2 gets 1 and 3, minus any with count 0. Other rows yield nothing.
        /// </summary>
        public IEnumerable<GachaItemModel> GetItemByRow( int row)
        {
            if (row == 0)
            {
                if (m_model.gachaSets.Count <= 0) yield break;

                foreach( var i in m_model.gachaSets[0].items.Where(i => i.count > 0)) yield return i;
            }

            if (row == 1 || row == 2)
            {
                if (m_model.gachaSets.Count <= 1) yield break;

                foreach (var i in m_model.gachaSets[1].items
                    .Where((item, index) => item.count > 0 && index % 2 == row - 1))
                    yield return i;
            }
        }

        public int selectedIndex
        {
            // Returns the first row, 0 to 2, holding a prize with the featured building id, or -1
            // when no row does, such as for a featured prize with count 0.
            get
            {
                int id = m_featureOrder[m_selectedIndex].buildingId;
                for( int i = 0; i < 3; ++i)
                {
                    if (GetItemByRow(i).Any(item => item.buildingId == id)) return i;
                }
                return -1;
            }
        }
        public BuildingDef selected { get { return m_featureOrder[m_selectedIndex].building; } }
        public bool selectedHasActiveSkill { get { return selected.activeSkill != null; } }
        public string selectedTitle { get { return selected == null ? string.Empty : selected.name; } }
        public string selectedDescription { get { return selected == null || selected.activeSkill == null ? string.Empty : selected.activeSkill.GetSkillDescription(); } }
        public SpriteRepresentation selectedSpecialist
        {
            get
            {
                BuildingDef effectSource = selected;
                return effectSource.activeSkill == null ? null : effectSource.activeSkill.descDef.staff.tallImage;
            }
        }

        /// <summary>
        /// Time left until the next switch, clamped at zero once overdue.
        /// </summary>
        public TimeSpan changeTime { get { return TimeSpan.FromSeconds(Mathf.Max(0f, m_changeTime - Time.realtimeSinceStartup)); } }
		public void OnChange()
        {
            // Wraps around: with three featured prizes, index 2 moves to 0.
            m_selectedIndex = (m_selectedIndex + 1) % m_featureOrder.Count;
            m_changeTime = Time.realtimeSinceStartup + 6f;
            SetDirty();
        }

        /// <summary>
        /// Set only by the constructor when the gacha has a bonus prize; otherwise it stays null
        /// and hasBonus is false.
        /// </summary>
        public GachaItemViewModel bonus { get; set; }
        public bool hasBonus { get { return bonus != null; } }
        public Vector3 bonusPos { get; set; }
        public Vector3 bonusScale { get; set; }
    }
}
