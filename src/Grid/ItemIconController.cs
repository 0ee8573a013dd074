using UnityEngine;

using President.Models;

namespace President.Grid
{
	/// <summary>
	/// The item balloon over a building that makes items: the item's sprite on a base that
	/// shows how far production has come. The SpeedUpBonusOnly variant is for buildings whose
	/// product generate skill is disabled.
	/// </summary>
	public class ItemIconController : MonoBehaviour
	{
		public enum IconType
		{
			Normal,
			SpeedUpBonusOnly,
		}

		[SerializeField]
		private tk2dSprite m_itemSprite;

		private IconType m_iconType = IconType.Normal;

		public Animator anim
		{
			get { return GetComponentInChildren<Animator>(true); }
		}

		public IconType iconType { get { return m_iconType; } }

		public void SetIconType(IconType type)
		{
			m_iconType = type;
			Animator animator = anim;
			if (animator != null)
			{
				animator.SetBool("SpeedUpBonusOnly", type == IconType.SpeedUpBonusOnly);
			}
		}

		public void SetItemIcon(SpriteRepresentation sprite)
		{
			tk2dSprite target = m_itemSprite != null ? m_itemSprite : GetComponentInChildren<tk2dSprite>(true);
			if (target != null && sprite != null)
			{
				target.SetSprite(sprite);
			}
		}

		public void SetItemIconBase(BuildingModel.CollectStatus status, bool collectable)
		{
			Animator animator = anim;
			if (animator == null)
			{
				return;
			}
			animator.SetInteger("CollectStatus", (int)status);
			animator.SetBool("Collectable", collectable);
		}
	}
}
