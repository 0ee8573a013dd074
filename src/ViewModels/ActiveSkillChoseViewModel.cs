/*
 * Presents the choice panel for a building's active skill when that skill is a
 * ChooseGetItemBuildingActiveSkill. It exposes the items as parallel lists of title, icon and
 * count. Each list getter calls GetItemList(m_building) again and projects one field, so the lists
 * line up by index only while the item list stays the same between reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Message;
using President.Models;
using President.Models.Skills;

namespace President.ViewModels
{
    public class ActiveSkillChoseViewModel : ViewModel
    {
		#region Fields
		protected BuildingModel m_building;
		protected ChooseGetItemBuildingActiveSkill m_skill;
		#endregion

		#region Interface
		/// <summary>
		/// This constructor leaves m_building and m_skill null, so every getter below needs the
		/// building constructor instead.
		/// </summary>
		public ActiveSkillChoseViewModel()
		{
            // OnSelect starts as an empty lambda so it can be invoked before any handler is
            // attached.
            OnSelect = x => { };
		}
        public ActiveSkillChoseViewModel(BuildingModel building)
        {
            OnSelect = x => { };
            
            m_building = building;

            // The getters that read m_skill expect the active skill to be a
            // ChooseGetItemBuildingActiveSkill, because the as cast leaves m_skill null for any
            // other type.
            m_skill = building.activeSkill as ChooseGetItemBuildingActiveSkill;
        }

        public string panelTitle
        {
            get
			{ 
				return m_skill.skillParam.panelTitle;
			}
        }
 
       public List<string> title
        {
            get
			{ 
				return m_skill.skillParam.GetItemList(m_building).Select(x => x.GetCurrentTitle(m_building)).ToList();
			}
        }
        	
        public List<SpriteRepresentation> icon
        {
            get
			{ 
				return m_skill.skillParam.GetItemList(m_building).Select(x => x.item.icon).ToList();
			}
        }
        		
        public List<int> num
        {
            get
			{ 
				return m_skill.skillParam.GetItemList(m_building).Select(x => x.GetCurrentCount(m_building)).ToList();
			}
        }
            
        public SpriteRepresentation staff
        {
            get
            {
                // Reads the staff image through activeSkill directly rather than m_skill, so it
                // does not depend on the skill's concrete type.
                return m_building.activeSkill.descDef.staff.tallImage;
            }
        }

        public CommandWithArg OnSelect;
        #endregion
    }
}
