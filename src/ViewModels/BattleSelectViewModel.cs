/*
 * Wraps a TournamentModel for the battle selection screen, reading its team and NPC flags live on
 * each access, and holds three public commands that start as empty lambdas, so invoking them
 * before they are assigned does nothing.
 */
using President.Models;
using Message;

namespace President.ViewModels
{
    public class BattleSelectViewModel : BasicViewModel
    {
        private TournamentModel m_model;

        public Command OnTournament = () => { };
        public Command OnCreateRoom = () => { };
        public Command OnJoinRoom = () => { };

        public BattleSelectViewModel(TournamentModel model)
        {
            m_model = model;
        }

        public bool isTeamBattle
        {
            get { return m_model.isTeam; }
        }
         
        public bool isNpcBattle
        {
            get { return m_model.isNpcBattle; }
        }
    }
}
