namespace President.ViewModels
{
	/// <summary>
	/// The surprise (gold mine, treasure) over the city: how much is left to dig (m_hp, as a
	/// share m_percentage), and which of its progress bar, balloon and treasure are shown.
	/// OnBalloon and OnTapTreasure are the taps on the balloon and the treasure.
	/// </summary>
	public class SurpriseViewModel : ViewModel
	{
		public int m_hp;
		public float m_percentage;
		public bool m_isFriend;
		public bool m_isShowProgress;
		public bool m_isShowBalloon;
		public bool m_isShowTapTreasure;

		public Command OnBalloon;
		public Command OnTapTreasure;

		public SurpriseViewModel(int hp, bool isFriend, Command onBalloon, Command onTapTreasure)
		{
			m_hp = hp;
			m_isFriend = isFriend;
			// The balloon asks the player's friends to dig: in the player's own city only.
			m_isShowBalloon = isFriend;
			OnBalloon = onBalloon;
			OnTapTreasure = onTapTreasure;
		}

		public int hp { get { return m_hp; } }
		public float percentage { get { return m_percentage; } }
		public bool isShowProgress { get { return m_isShowProgress; } }
		public bool isShowBalloon { get { return m_isShowBalloon; } }
		public bool isShowTapTreasure { get { return m_isShowTapTreasure; } }
	}
}
