using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// One reward shown coming out of an opened treasure box: its icon and amount. The light
	/// behind it comes on when the item has finished growing (OnCompleteLightAppear, sent by
	/// the scale tween).
	/// </summary>
	public class VisitorCapsuleInsideItem : MonoBehaviour
	{
		[SerializeField]
		private tk2dSprite m_icon;

		[SerializeField]
		private TextMesh m_amountText;

		[SerializeField]
		private GameObject m_light;

		public void Setup(Reward reward)
		{
			if (m_icon != null)
			{
				m_icon.SetSprite(reward.GetIcon());
			}
			if (m_amountText != null)
			{
				m_amountText.SetText(reward.GetAmount(Session.current.user).ToString());
			}
			if (m_light != null)
			{
				m_light.SetActive(false);
			}
		}

		private void OnCompleteLightAppear()
		{
			if (m_light != null)
			{
				m_light.SetActive(true);
			}
		}
	}
}
