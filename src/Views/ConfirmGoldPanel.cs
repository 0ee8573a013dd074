using UnityEngine;

namespace President.Views
{
	/// <summary>
	/// Asks to confirm spending gold (or battle points): the message, the cost and what the
	/// player has, and optionally a picture of what is bought.
	/// </summary>
	public class ConfirmGoldPanel : PanelGeneralConfirm
	{
		[SerializeField]
		private TextMesh m_goldCost;

		[SerializeField]
		private TextMesh m_currentGold;

		[SerializeField]
		private tk2dSprite m_image;

		public long goldCost
		{
			set { m_goldCost.SetText(value.ToString()); }
		}

		public long currentGold
		{
			set { m_currentGold.SetText(value.ToString()); }
		}

		/// <summary>
		/// Shows the picture; without one the picture is hidden.
		/// </summary>
		public void SetImage(SpriteRepresentation image)
		{
			if (m_image == null)
			{
				return;
			}
			m_image.gameObject.SetActive(image != null);
			if (image != null)
			{
				m_image.SetSprite(image);
			}
		}
	}
}
