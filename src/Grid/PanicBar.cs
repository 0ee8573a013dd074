using UnityEngine;
using President.Models.Defs;

namespace President.Grid
{
	/// <summary>
	/// The bar over a building in trouble: how long is left to help (progress), with the icon of
	/// the kind of trouble (SetType).
	/// </summary>
	public class PanicBar : MonoBehaviour
	{
		[SerializeField]
		private ProgressBar m_progress;

		[SerializeField]
		private tk2dSprite m_icon;

		public HappeningType type { get; private set; }

		public ProgressBar progress
		{
			get
			{
				if (m_progress == null)
				{
					m_progress = GetComponentInChildren<ProgressBar>(true);
				}
				return m_progress;
			}
		}

		public void SetType(HappeningType type)
		{
			this.type = type;
			if (m_icon != null)
			{
				m_icon.SetSprite(SpriteRepresentation.UI("CB_UI_Icon_Trouble_" + type));
			}
		}
	}
}
