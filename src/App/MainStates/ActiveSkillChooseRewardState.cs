/*
 * Shows a reward-choice panel for a building's active skill and, once the player picks an entry,
 * grants that item and returns to InGameState. Set must be called before the state is entered,
 * because EnterImpl builds the view model from m_building.
 */
using President.Models;
using President.ViewModels;
using President.Models.Skills;
namespace President.App.MainStates
{
	public class ActiveSkillChooseRewardState : PlayingState
	{
		ActiveSkillChoseRewardViewModel m_viewModel;
		BasicPanel m_panel;
		bool m_current;
		bool m_requesting;
		President.Models.BuildingModel m_building;
		
		public ActiveSkillChooseRewardState()
		{
			
		}
		protected override void EnterImpl()
		{
			m_viewModel = new ActiveSkillChoseRewardViewModel(m_building);
			
			m_basePanel = m_panel = panels.Show<BasicPanel>("ActiveSKillChoosePanel",m_viewModel);
			
			m_viewModel.OnSelect += OnSelect;
			
			
			
		}
		protected override void LeaveImpl()
		{
			m_viewModel.Dispose();
			m_viewModel = null; 
			m_panel = null;
			m_basePanel = null;
		}
		
		public void Set(President.Models.BuildingModel model)
		{
			m_building = model;
		}
		
		void OnSelect(object o)
		{
			int param;
			// The selection arrives as an object whose text must parse as an integer index into
			// the skill's item list; text that doesn't parse is ignored and the panel stays open.
			if(int.TryParse (o.ToString(),out param))
			{
				var item  = (m_building.activeSkill as ChooseGetRewardBuildingActiveSkill).skillParam.GetItemList(m_building)[param];
				
				GetChooseRewardActiveSkillActionExtensions.GetChooseRewardSkill(currentUser, m_building, item.item);
				this.Enter<InGameState>();
			}
		}
		
		void Close()
		{
			this.Enter<InGameState>();
		}
	}
}
