/*
 * Runs the drum tapping mini-game for a building's active skill. Set supplies the building, and
 * EnterImpl shows the panel and wires the view model's events. Taps are forwarded to the panel,
 * and closing turns the tap count into a reward before returning to InGameState.
 */
using President.Models;
using President.ViewModels;
using President.Models.Skills;

namespace President.App.MainStates
{
	public class ActiveSkillGameState : PlayingState
	{
		public enum GameType
		{
			Drum,
		}
		
		BuildingModel m_building;
		
		global::Game.Scripts.UI.DrumGamePanel m_panel;
		
		DrumGameViewModel m_view;
		
		public ActiveSkillGameState()
		{ 
		}
		
		public void Set(BuildingModel model)
		{
			m_building = model;
		}
		
		protected override void EnterImpl()
		{
			m_view = new DrumGameViewModel(m_building);
			m_panel = panels.Show<global::Game.Scripts.UI.DrumGamePanel> ("ActiveSKillDrumGamePanel", m_view);
			m_panel.SetViewModel(m_view);
			m_basePanel = m_panel;
			
			m_view.OnSelect += OnSelect;
			m_view.OnClose += OnClose;
		}
		public void OnSelect()
		{
			m_panel.OnTap();
		}
		public void OnClose()
		{
			var skill = (m_building.activeSkill as DrumGameActiveSkill) ?? (new DrumGameActiveSkill());
			// The tap count is clamped to 1..max, so with a max of 30, zero taps still count as 1
			// and 45 taps count as 30.
			var tapResult = UnityEngine.Mathf.Clamp(m_view.tapNum, 1, skill.skillParam.max);
			var reward = skill.skillParam.reward.mul(tapResult);
			GetGameRewardActiveSkillActionExtensions.GetGameRewardSkill(currentUser, m_building, reward);
			this.Enter<InGameState>();
		}
	}
}
