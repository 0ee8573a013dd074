namespace President.ViewModels
{
	/// <summary>
	/// One entry of the picture book opened in a window: how many were caught (amount) and how
	/// many reward stages were reached (rewardCount: 1 bronze, 2 silver, then gold).
	/// </summary>
	public class PictureBookItemWindowViewModel : BasicViewModel
	{
		public PictureBookItemWindowViewModel(int amount, int rewardCount)
		{
			this.amount = amount;
			this.rewardCount = rewardCount;
		}

		public int amount { get; private set; }

		public int rewardCount { get; private set; }
	}
}
