/*
 * Holds a mission given through Setup. Finish moves to MissionState and passes that same mission
 * into its Setup.
 */
using President.ViewModels;
using President.Models;

namespace President.App.MainStates
{
    public class MissionBeforeTalkState : PlayingState
    {
        private MissionModel m_mission;

        public MissionBeforeTalkState()
        {
        }

        public void Setup(MissionModel mission)
        {
            this.m_mission = mission;
        }

        protected override void EnterImpl()
        {
        }

        private void Finish()
        {
            this.Enter<MissionState>(s => s.Setup(m_mission));
        }
    }
}
