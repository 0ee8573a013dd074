using UnityEngine;
using President.Models;

namespace President
{
	/// <summary>
	/// One reward slot of a PvP result panel: the reward's icon and amount. Setup's offset is
	/// added to the shown amount, so the panels count the personal-score bonus up frame by frame;
	/// ShowAddionalPoint shows that bonus as a percentage (a rate of 150 shows +50%).
	/// </summary>
	public class PvPReward : MonoBehaviour
	{
		[SerializeField]
		private tk2dSprite m_icon;

		[SerializeField]
		public tk2dTextMesh num;

		[SerializeField]
		private tk2dTextMesh m_additionalPoint;

		public void Setup(Reward reward, int offset)
		{
			reward.GetIcon().Apply(m_icon);
			num.SetText((reward.GetAmount(Session.current.user) + offset).ToString("#,0"));
		}

		public void ShowAddionalPoint(int point)
		{
			m_additionalPoint.gameObject.SetActive(true);
			m_additionalPoint.SetText("+" + point + "%");
		}
	}
}
