/*
 * Shows an item's icon and stock count. Set hides the object when the model is null or the count
 * is zero or less.
 */
using UnityEngine;
using President;
using President.Models;

namespace President
{
	public class StockProductItem : MonoBehaviour
	{
		[SerializeField]
		private tk2dSprite m_productIcon;

		[SerializeField]
		private tk2dTextMesh m_stockNum;

		public void Set(ItemModel userItem)
		{
			// Check.
			if (userItem == null)
			{
				gameObject.SetActive(false);
				return;
			}

			// A positive count re-activates an object that an earlier call hid.
			if (userItem.count > 0)
			{
				gameObject.SetActive(true);
				m_productIcon.SetSprite(userItem.Item.icon);
				m_stockNum.SetText(userItem.count.ToString());
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		
	}
}
