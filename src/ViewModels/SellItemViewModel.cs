/*
 * Backs a sell dialog for one item stack. The UI fires the public commands, and the constructor
 * wires each of them to a private handler. The handlers adjust sellCount or perform the sale, then
 * mark the view model dirty. All derived values read zero or empty unless an item is selected and
 * it is not a capsule shown in friend view. After a sale, the coin amount is stored once for
 * coinEffect. The item is dropped once none remain.
 */
using President.Models;
using CommonMessageId = Message.Common_msg;

namespace President.ViewModels
{
	public class SellItemViewModel : ViewModel
	{
		public Command OnMinus = () => { };
		public Command OnPlus = () => { };
		public Command OnSell = () => { };
		public Command OnUseCapsule = () => { };

		public ItemModel model
		{
			get{ return m_item; }
		}

		public int sellCount{get;private set;}

		public bool selectItem
		{
			get
			{
				// selectItem and selectCapsule are never both true; both are false once m_item is
				// null.
				return m_item != null && !selectCapsule;
			}
		}
		public bool selectCapsule
		{
			get
			{
				return m_item != null && m_item.item.isCapsule && Session.current.isFriendView;
			}
		}
		public bool noneItem
		{
			get
			{
				return !selectItem && !selectCapsule;
			}
		}
		public int num
		{
			get
			{
				return !selectItem ? 0 : model.count;
			}
		}
		public float sellCountRatio
		{
			get
			{
				// Fraction of the stack being sold, e.g. selling 3 of 12 gives 0.25.
				return !selectItem ? 0 : sellCount / (float)num;
			}
		}
		public string itemName
		{
			get
			{
				return !selectItem ? string.Empty : m_item.Item.name;
			}
		}
		public string itemDescription
		{
			get
			{
				return !selectItem ? string.Empty : m_item.Item.description;
			}
		}
		public int sellPrice
		{
			get
			{
				return !selectItem ? 0 : sellCount * m_item.Item.saleCoin;
			}
		}
		public bool isSellable
		{
			get
			{
				return selectItem && sellCount > 0 && m_item.Item.saleCoin > 0;
			}
		}

		private ItemModel m_item;
		private int m_coin;
		/// <summary>
		/// Reading this returns the coins from the last sale and resets the stored value to 0, so a
		/// second read gives 0.
		/// </summary>
		public int coinEffect{ get{ var ret = m_coin; m_coin = 0; return ret; } }

		public SellItemViewModel(ItemModel item)
		{
			m_item = item;

			OnMinus += LessCount;
			OnPlus += AddCount;
			OnSell += Sell;
			OnUseCapsule += UseCapsule;
		}

		private void LessCount()
		{
			if(sellCount > 0){ sellCount -= 1; }
			SetDirty();
		}
		private void AddCount()
		{
			// Keeps sellCount from exceeding the stack size.
			if(m_item.count > sellCount){ sellCount += 1; }
			SetDirty();
		}
		private void OnSlideMove(object value)
		{
			// The value is a 0..1 slider fraction of the stack, e.g. 0.4 with 10 items gives 4.
			sellCount = UnityEngine.Mathf.RoundToInt((float)value * m_item.count);
			SetDirty();
		}
		private void Sell()
		{
			// The count is captured before SellItem so the emptiness check below uses the pre-sale
			// count.
			var num = m_item.count;
			Session.current.user.SellItem(m_item, sellCount);
			m_coin = m_item.Item.saleCoin * sellCount;
			if(num - sellCount <= 0){ m_item = null; }
			SetDirty();
		}
		private void UseCapsule()
		{
			UserModel user = Session.current.user;

			user.SelectCapsule(m_item.item.id);
		}
	}
}
