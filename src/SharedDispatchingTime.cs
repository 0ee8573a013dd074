/*
 * Scales a requested duration by the manager's shared rate, and reports a timer's elapsed time
 * back into that manager's running sum.
 */
namespace President
{
	public class SharedDispatchingTime
	{
		float m_requestedDuration;


		public SharedDispatchingTime(float requestedDuration)
		{
			m_requestedDuration = requestedDuration;
		}


		public float GetDuration()
		{
			return m_requestedDuration * Singleton<SharedDispatchingTimeManager>.Instance.GetRate();
		}


		public void Feedback(DispatchingTimer timer)
		{
			Singleton<SharedDispatchingTimeManager>.Instance.Feedback(timer.GetElapsedTime() );
		}
	}
}
