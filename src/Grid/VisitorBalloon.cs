using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The bunch of balloons a visitor flies in with. Each tap pops one (Release); on landing the
	/// rest let go (ReleaseAll). The balloons are art: the bunch keeps only how many are left.
	/// </summary>
	public class VisitorBalloon : MonoBehaviour
	{
		public const int BALLOON_COUNT = 5;

		private int m_count = BALLOON_COUNT;

		public int count { get { return m_count; } }

		public void Release()
		{
			if (m_count > 0)
			{
				m_count--;
			}
		}

		public void ReleaseAll()
		{
			m_count = 0;
		}
	}
}
