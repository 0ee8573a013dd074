using President.Models;

namespace President.ViewModels
{
	/// <summary>
	/// The money of a user as the UI shows it: coins, gold and battle points.
	/// </summary>
	public class WalletViewModel : ViewModel
	{
		private UserModel m_walletUser;

		public WalletViewModel(UserModel user)
		{
			m_walletUser = user;
		}

		public long coin { get { return m_walletUser.coin; } }

		public int gold { get { return m_walletUser.gold; } }

		public long battlePoint { get { return m_walletUser.battlePoint; } }
	}
}
