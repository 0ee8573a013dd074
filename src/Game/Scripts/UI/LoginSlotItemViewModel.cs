/*
 * Wraps one building active skill for UI binding and exposes three read-only values: its
 * description text, its staff's name and its staff's tall image.
 */
using UnityEngine;

namespace Game.Scripts.UI
{
    public class LoginSlotItemViewModel : President.ViewModels.ViewModel
    {
        private President.Models.Defs.BuildingActiveSkill m_skill;

        public LoginSlotItemViewModel(President.Models.Defs.BuildingActiveSkill skill)
        {
            m_skill = skill;
        }

        public string whatDescription
        {
            get { return m_skill.GetSkillDescription(null); }
        }

        public string whereDescription
        {
            // Both staff properties read through descDef on every access, so nothing is cached.
            get { return m_skill.descDef.staff.name; }
        }

        public President.SpriteRepresentation whereIcon
        {
            get { return m_skill.descDef.staff.tallImage; }
        }
    }
}
