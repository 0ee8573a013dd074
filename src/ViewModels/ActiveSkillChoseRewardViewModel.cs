using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Skills;

namespace President.ViewModels
{
    public class ActiveSkillChoseRewardViewModel : ViewModel
    {
        protected BuildingModel m_building;
        protected ChooseGetRewardBuildingActiveSkill m_skill;

        public ActiveSkillChoseRewardViewModel()
        {
        }

        public ActiveSkillChoseRewardViewModel(BuildingModel building)
        {
            m_building = building;
            // The `as` cast leaves m_skill null when the building's active skill is another type,
            // so the properties below need a building whose skill is a
            // ChooseGetRewardBuildingActiveSkill.
            m_skill = building.activeSkill as ChooseGetRewardBuildingActiveSkill;
        }

        public string panelTitle { get { return m_skill.skillParam.panelTitle; } }
        /// <summary>
        /// Each access re-reads the item list and builds a new list, so titles, icons and counts
        /// reflect the building's state at read time and line up by index.
        /// </summary>
        public List<string> title { get { return m_skill.skillParam.GetItemList(m_building).Select(x => x.GetCurrentTitle(m_building)).ToList(); } }
        public List<SpriteRepresentation> icon { get { return m_skill.skillParam.GetItemList(m_building).Select(x => x.icon).ToList(); } }
        public List<int> num { get { return m_skill.skillParam.GetItemList(m_building).Select(x => x.GetCurrentCount(m_building)).ToList(); } }
        public SpriteRepresentation staff { get { return m_building.activeSkill.descDef.staff.tallImage; } }

        /// <summary>
        /// Default handler ignores its argument; callers may assign another.
        /// </summary>
        public CommandWithArg OnSelect = x =>
        {
        };
    }
}
