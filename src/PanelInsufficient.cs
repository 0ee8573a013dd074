using UnityEngine;
using President.Models;

namespace President
{
	/// <summary>
	/// Tells the player what is short (coin, gold, battle points, items), bound to an
	/// InsufficientViewModel. Its forward button either only closes the panel or leads on to
	/// buying gold, so it shows the one of its two buttons that fits the shortage.
	/// </summary>
	public class PanelInsufficient : BasicPanel
	{
		[SerializeField]
		private TextMesh m_title;

		[SerializeField]
		private GameObject m_closeButton;

		[SerializeField]
		private GameObject m_exchangeButton;

		public TextMesh title { get { return m_title; } }

		/// <summary>
		/// Shows the button that fits the shortage: coin, battle points and items gold cannot buy
		/// only close the panel; the rest lead to buying gold.
		/// </summary>
		public void SetButton(PayableResult result)
		{
			var onlyClose = result == PayableResult.InsufficientCoin
				|| result == PayableResult.InsufficientBattlePoint
				|| result == PayableResult.CannotFillItemByGold;
			if (m_closeButton != null)
			{
				m_closeButton.SetActive(onlyClose);
			}
			if (m_exchangeButton != null)
			{
				m_exchangeButton.SetActive(!onlyClose);
			}
		}
	}
}
