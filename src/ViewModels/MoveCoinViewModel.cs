/*
 * Backs a coin selection modal where OnUp and OnDown step the chosen amount by 1000, kept between
 * 0 and the smaller of the user's coins and the upper limit.
 */
using President.Models;

namespace President.ViewModels
{
    /// <summary>
    /// コイン精算モーダルViewModel
    /// </summary>
  public class MoveCoinViewModel : BasicViewModel
  {
    private const int ACTION_COIN = 1000;
    private int m_userCoin;
    private int m_upperCoin;
    private int m_selectCoin;

	/// <summary>
	/// Start as empty delegates so the constructor can append the step handlers with +=.
	/// </summary>
	public Command OnUp = () => {};
	public Command OnDown = () => {};
 
    public MoveCoinViewModel(int userCoin, int upperCoin)
    {
      m_userCoin = userCoin;
      m_upperCoin = upperCoin;

		OnUp += UpSelectCoin;
		OnDown += DownSelectCoin;
    }
    public int userCoin
    {
      get { return m_userCoin; }
    }

    public int upperCoin
    {
      // The effective cap is the smaller value: 2500 user coins with an upper limit of 5000 gives
      // 2500.
      get { return (m_userCoin >= m_upperCoin) ? m_upperCoin : m_userCoin; }
    }

    public int selectCoin
    {
      get { return m_selectCoin; }
    }

    public string userCoinText
    {
      get { return m_userCoin.ToString(); }
    }

    public string upperCoinText
    {
      // Shows the raw limit, not the clamped upperCoin.
      get { return m_upperCoin.ToString(); }
    }
    public string selectCoinText
    {
      get { return m_selectCoin.ToString(); }
    }

    /// <summary>
    /// With a cap of 2500, repeated steps give 1000, 2000, then 2500 after clamping; stepping down
    /// from 2500 gives 1500, 500, then 0.
    /// </summary>
    void UpSelectCoin()
    {
      m_selectCoin += ACTION_COIN;
      if (m_selectCoin > upperCoin) {
        m_selectCoin = upperCoin;
      }
      SetDirty();
    }

    void DownSelectCoin()
    {
      m_selectCoin -= ACTION_COIN;
      if (m_selectCoin < 0) {
        m_selectCoin = 0;
      }
      SetDirty();
    }
  }
}
