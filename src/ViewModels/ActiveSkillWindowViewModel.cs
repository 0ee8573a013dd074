/*
 * Backs a window for a building's active skill. It shows the staff name and image from the skill's
 * description definition and a description the skill builds for this building. It also reports
 * whether the skill can be invoked now, and OnUse and OnCancel start as no-op commands.
 */
using UnityEngine;
using President.Models;
using Message;

namespace President.ViewModels
{
    public class ActiveSkillWindowViewModel : ViewModel
    {
		#region Fields
		private BuildingModel m_building;
		#endregion

		#region Interface
		public ActiveSkillWindowViewModel():base()
		{
			OnUse = () => {};
			OnCancel = () => {};
		}
        public ActiveSkillWindowViewModel(ViewModel parent, BuildingModel building)
            : base(parent)
        {
            OnUse = () => {};
			OnCancel = () => {};
            
            m_building = building;
        }

        public bool isActive
        { 
            get
            {
                // False when there is no building, so the parameterless constructor yields an
                // inactive window. Otherwise the building decides through
                // CanInvokeActiveSkill(null).
                return ((m_building != null) && (m_building.CanInvokeActiveSkill(null)));
            } 
        }

		public string title
        { 
            get
            {
                // Unlike isActive, this getter and the ones below dereference m_building without a
                // check, so they need the constructor that takes a building.
                return m_building.activeSkill.descDef.staff.name;
            } 
        }

        public string description
        { 
            get
			{
                return m_building.activeSkill.GetSkillDescription(m_building);
			} 
        }

        public SpriteRepresentation staffIcon
        { 
            get
            {
                return m_building.activeSkill.descDef.staff.image;
            } 
        }

		public Command OnUse;

		public Command OnCancel;
        #endregion
    }
}
