using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The bar over a building while something takes time there (construction, production,
	/// recovery...). When the work can be completed the bar gives way to the complete icon, whose
	/// button (CompleteButton) the handler wires to its completing method.
	/// </summary>
	public class BuildingBar : TimeProgressBar
	{
		public enum CompleteType
		{
			NORMAL,
		}

		public GameObject CompleteIcon;
		public Button CompleteButton;

		[SerializeField]
		private tk2dSprite m_itemSprite;

		public CompleteType completeType { get; private set; }

		/// <summary>
		/// Puts the bar over the building (under root, at offset) as the given kind of bar.
		/// </summary>
		public void Initialize(Transform root, Vector3 offset, ProgresType type, CompleteType completeType)
		{
			transform.Setup(root, offset);
			this.type = type;
			this.completeType = completeType;
			if (CompleteIcon != null)
			{
				CompleteIcon.SetActive(false);
			}
			if (ProgressBar != null)
			{
				ProgressBar.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// The work is done: the bar is replaced by the complete icon.
		/// </summary>
		public void Complete()
		{
			if (ProgressBar != null)
			{
				ProgressBar.gameObject.SetActiveWeak(false);
			}
			if (CompleteIcon != null)
			{
				CompleteIcon.SetActiveWeak(true);
			}
		}

		/// <summary>
		/// Shows the item being produced beside the bar.
		/// </summary>
		public void SetItemSprite(SpriteRepresentation icon)
		{
			if (m_itemSprite != null)
			{
				m_itemSprite.SetSprite(icon);
			}
		}
	}
}
