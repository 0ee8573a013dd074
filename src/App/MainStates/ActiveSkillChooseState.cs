/*
 * Lets the player pick an item offered by a building's active skill. Set stores the building,
 * entering shows a panel bound to a view model built from it, and a numeric selection grants that
 * item and returns to the in-game state.
 */
using President.Models;
using President.Models.Skills;
using President.ViewModels;


namespace President.App.MainStates
{
    public class ActiveSkillChooseState : PlayingState
    {

        ActiveSkillChoseViewModel m_viewModel;

        BasicPanel m_panel;
        bool m_current;
        bool m_requesting;

        BuildingModel m_building;

        protected override void EnterImpl()
        {

            m_viewModel = new ActiveSkillChoseViewModel(m_building);

            m_basePanel = this.m_panel = panels.Show<BasicPanel>("ActiveSKillChoosePanel", m_viewModel);

            m_viewModel.OnSelect += OnSelect;
        }

        protected override void LeaveImpl()
        {
            m_viewModel.Dispose();
            m_viewModel = null;
            m_panel = null;
            m_basePanel = null;
        }

        /// <summary>
        /// Must be called before the state is entered, because EnterImpl builds the view model from
        /// this building.
        /// </summary>
        public void Set(BuildingModel model)
        {
            m_building = model;
        }


        void OnSelect(object o)
        {
            int index;
            // A selection whose text is not an integer is ignored and the state stays open; a
            // parsed value indexes the building's item list.
            if(int.TryParse(o.ToString(),out index))
            {
                ChooseGetItemBuildingActiveSkill.BuildingsSkillParam.ItemLevelCount iv =
                    (m_building.activeSkill as ChooseGetItemBuildingActiveSkill).skillParam.GetItemList(m_building)[index];
                ItemModel itemModel = new ItemModel(iv.item,iv.GetCurrentCount(m_building));

                currentUser.GetChooseItemSkill(m_building, itemModel);
                Enter<InGameState>();
            }
        }


        void Close()
        {
            Enter<InGameState>();
        }



    }
}
