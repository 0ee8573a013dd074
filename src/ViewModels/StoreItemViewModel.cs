using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// One item offered in the shop: what it is, its price for the user, and whether the user may
	/// buy it (locked until the required level or while the screen locks it, limited for
	/// buildings the user may not have more of, and payable). Create picks the kind of view model
	/// that fits the item.
	/// </summary>
	public class StoreItemViewModel : ViewModel
	{
		protected UserModel m_user;
		protected IStoreItem m_item;
		protected Features m_features;
		private string m_lockCondition;

		public Command OnSelect = () => { };

		public StoreItemViewModel(UserModel user, IStoreItem item, Features features)
		{
			m_user = user;
			m_item = item;
			m_features = features;
			level = 1;
		}

		public static StoreItemViewModel Create(UserModel user, IStoreItem item, Features features)
		{
			if (item is IBuildingStoreItem)
			{
				return new BuildingStoreItemViewModel(user, (IBuildingStoreItem)item, features);
			}
			if (item is StoreLandDef)
			{
				return new LandStoreItemViewModel(user, (StoreLandDef)item, features);
			}
			if (item is StoreItemDef)
			{
				return new TrainStoreItemViewModel(user, (StoreItemDef)item, features);
			}
			return new StoreItemViewModel(user, item, features);
		}

		public IStoreItem item { get { return m_item; } }

		public string name { get { return m_item.name; } }

		public SpriteRepresentation icon { get { return m_item.icon; } }

		/// <summary>
		/// The level the item is bought at (a building bought from stock may come at a higher
		/// one).
		/// </summary>
		public int level { get; set; }

		/// <summary>
		/// Text about the time the item is on sale; empty when it is always on sale.
		/// </summary>
		public string timeLimitDesc { get; set; }

		/// <summary>
		/// Shown in the short tab layout (the gold category).
		/// </summary>
		public bool isShortTab { get; set; }

		/// <summary>
		/// The item is not a building (its name sits elsewhere on the tab).
		/// </summary>
		public bool isOther { get { return !(m_item is IBuildingStoreItem); } }

		public PriceModel price { get { return m_item.GetPrice(m_user); } }

		public bool isGoldCost { get { return (int)price.gold > 0; } }

		/// <summary>
		/// The amount of the price's main money: gold when it costs gold, else coin.
		/// </summary>
		public long cost { get { return isGoldCost ? (int)price.gold : (long)price.coin; } }

		public PayableResult payableResult { get { return m_user.IsPayable(price); } }

		/// <summary>
		/// Locks the item with the text that tells how it unlocks.
		/// </summary>
		public void Lock(string unlockCondition)
		{
			m_lockCondition = unlockCondition;
			SetDirty();
		}

		public virtual bool locked
		{
			get
			{
				if (m_lockCondition != null)
				{
					return true;
				}
				var required = m_item.requiredLevel;
				return required != null && m_user.level != null && m_user.level.value < required.value;
			}
		}

		public virtual string unlockCondition
		{
			get
			{
				if (m_lockCondition != null)
				{
					return m_lockCondition;
				}
				var required = m_item.requiredLevel;
				return required != null ? string.Format(GameString.GetString(Message.Common_msg.BUILDING_INFO_UNLOCKLEVEL), required.value) : string.Empty;
			}
		}

		/// <summary>
		/// The user may not have more of it (buildings only).
		/// </summary>
		public virtual bool IsLimitedByBuyableCountAndLevel { get { return false; } }

		public bool isBuyable
		{
			get { return !locked && !IsLimitedByBuyableCountAndLevel && (bool)payableResult; }
		}

		/// <summary>
		/// What the description area shows for the item; nothing by default.
		/// </summary>
		public virtual ViewModel description { get { return null; } }
	}
}
