namespace President
{
	/// <summary>
	/// Holds one LightWeightState at a time. Enter leaves the current state (LeaveImpl) before the
	/// new one enters (EnterImpl); the new state is current before its EnterImpl runs.
	/// </summary>
	public class StateHolder : IStateHolder
	{
		LightWeightState m_state;

		public LightWeightState state
		{
			get { return m_state; }
		}

		public void Enter(LightWeightState state)
		{
			Leave();
			m_state = state;
			state.holder = this;
			state.Enter();
		}

		public void Leave()
		{
			var state = m_state;
			if (state == null)
			{
				return;
			}
			m_state = null;
			state.Leave();
		}
	}
}
