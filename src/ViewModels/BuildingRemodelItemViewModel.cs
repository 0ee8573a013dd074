/*
 * Two view models back one remodel entry of a building: an item model for the remodel and a price
 * model for each cost component. The item model reports lock, development and delivery-progress
 * state from the user, remodel and building models. It builds one price view model per price
 * representation and keeps at most one of them selected. Each price model holds a pending
 * deliveryCount that the plus, minus and slider commands change, limited by what the user owns and
 * what is still needed. A delivery builds a PriceModel and passes it through the item's
 * OnPriceDelivery to OnRemodelDelivery; the develop, boost and complete commands forward the
 * remodel model to the callbacks given to the constructor.
 */
namespace President.ViewModels
{
	using System;
	using System.Linq;
	using System.Collections.Generic;

	using UnityEngine;

	using President.Models;
    using President.Models.Defs;

	using Message;

    public class BuildingRemodelItemViewModel : ViewModel
    {
        protected UserModel m_user;
        protected BuildingRemodelModel m_model;
        protected BuildingModel m_building;
		protected List<BuildingRemodelPriceViewModel> m_needPrice;

        /// <summary>
        /// Each callback starts as an empty lambda, so invoking it works even before the
        /// constructor adds the caller's handler with +=.
        /// </summary>
        public System.Action<BuildingRemodelModel,PriceModel> OnRemodelDelivery = (x, y) => {};
        public System.Action<BuildingRemodelModel> OnRemodelDevelop = (x) => {};
        public System.Action<BuildingRemodelModel> OnRemodelDevelopComplete = (x) => {};
		public System.Action<BuildingRemodelModel> OnRemodelDevelopBoost = (x) => {};


        /// <summary>
        /// The selected callback receives this item whenever its OnSelect fires; the other
        /// callbacks receive the underlying BuildingRemodelModel.
        /// </summary>
        public BuildingRemodelItemViewModel(BuildingRemodelModel b, UserModel u, BuildingModel building, Action<BuildingRemodelModel, PriceModel> delivery, Action<BuildingRemodelModel> develop, System.Action<BuildingRemodelItemViewModel> selected, Action<BuildingRemodelModel> developBoost, Action<BuildingRemodelModel> developComplete)
        {
            m_user = u;
            m_model = b;
            m_building = building;

			OnDevelop += _OnDevelop;
			OnDevelopComplete += _OnDevelopComplete;
			OnDevelopBoost += _OnDevelopBoost;
			OnRemodelDelivery += delivery;
			OnRemodelDevelop += develop;
            OnRemodelDevelopBoost += developBoost;
            OnRemodelDevelopComplete += developComplete;
			// Starts true and is cleared once a price entry sends a non-empty delivery through
			// OnPriceDelivery.
			progressImmediate = true;
            
            OnSelect += () => { selected(this); };

			// One price view model per entry in the remodel's price representations, and each
			// reports its deliveries back to OnPriceDelivery here.
			m_needPrice = m_model.remodel.price.GetPriceSpriteRepresentations().Select(x => new BuildingRemodelPriceViewModel(x, m_user, m_model, OnPriceDelivery)).ToList();

			foreach (var item in needPrice)
			{
				// Each lambda captures its own local, so every handler selects its own price
				// entry.
				var select = item;
				select.OnSelect += () =>
				{
					// Clearing the previous entry's flag keeps at most one price entry with
					// isSelect set.
					if (selectedItem != null) selectedItem.isSelect = false;
					selectedItem = select;
					selectedItem.isSelect = true;
                    SetDirty();
				};
			}
        }

		public event Command OnSelect = () => {};
		public event Command OnDevelop = () => {};
		public event Command OnDevelopComplete = () => {};
		public event Command OnDevelopBoost = () => {};

		public BuildingRemodelDef def
		{
			get{ return m_model.remodel; }
		}

		public BuildingRemodelPriceViewModel selectedItem
		{
			get;
			protected set;
		}

        public string skillInfo
        {
            get 
			{
				var skill = m_building.GetRemodelLinkedPassiveSkill(m_model.remodel);
                return skill == null ? string.Empty : skill.GetSkillDescription();
            }
        }

		public bool isLocked
		{
			// Locked while the required population exceeds the user's current people; for example,
			// a requirement of 100 against 80 people is locked.
			get { return m_model.remodel.requiredPeople > m_user.population.currentPeople;}
		}

        public bool isDevlopping
        {
			// Developing and completable are mutually exclusive through isCompletable, and both
			// read false while the remodel is locked.
			get { return !isLocked && m_model.isdeveloping && !m_model.isCompletable; }
        }

        public bool isDevlopCompletable
        {
			get { return !isLocked && m_model.isdeveloping && m_model.isCompletable; }
        }

        public TimeSpan remainingTime
        {
            get { return m_model.remainingTime; }
        }

        public float currentTimeCount
        {
            // Seconds elapsed since developmentAt according to TimeProvider.time; the value is not
            // clamped to totalTimeCount.
            get { return (float)(TimeProvider.time - m_model.developmentAt).TotalSeconds; }
        }

        public float totalTimeCount
        {
            get { return (float)m_model.remodel.developmentTime.TotalSeconds; }
        }

        public float currentDeliveryCount
        {
			get
			{
				// Adds each entry's delivered fraction; two entries at 5 of 10 and 3 of 3 give 0.5
				// + 1.0 = 1.5.
				return (float)m_needPrice.Select(x => x.deliveriedCount / (float)x.num).Sum();
			}
        }

		public float totalDeliveryCount
        {
			// The total is the number of entries, so current divided by total is the average
			// fraction delivered.
			get { return m_needPrice.Count; }
        }

		public string currentDeliveryPercent
		{
			// Continuing the example, 1.5 * 100 / 2 = 75 is floored and shown as "75%".
			get { return string.Format("{0:D}%", Mathf.FloorToInt(currentDeliveryCount * 100f / totalDeliveryCount)); }
		}

		public bool isSelected
		{
			get{ return selectedItem != null; }
		}

        public bool canDevelop
        {
			get { return m_model.isDevelopmentable; }
        }

		public bool isDeliveried { get { return m_model.isDeliveried; } }

		public List<BuildingRemodelPriceViewModel> needPrice { get { return m_needPrice; } }

		/// <summary>
		/// Incremented each time the OnDevelop command fires, before the develop callback runs.
		/// </summary>
		public int developCount
		{
			get;
			private set;
		}

		public bool progressImmediate
		{
			get;
			private set;
		}

		/// <summary>
		/// Runs before the price entry resets its pending count, so deliveryCount still holds the
		/// amount being sent. A zero amount is ignored. When the amount equals the remaining need,
		/// for example 6 with 4 of 10 already delivered, selection moves to another entry.
		/// </summary>
		private void OnPriceDelivery(BuildingRemodelPriceViewModel viewModel, PriceModel price)
		{
			if (viewModel.deliveryCount <= 0) return;
            if (viewModel.deliveryCount == viewModel.num - viewModel.deliveriedCount) 
            { 
                // 현재 선택 아이템 변경.
                if (selectedItem != null) selectedItem.isSelect = false;
				// Picks the first other entry not yet fully delivered, or null when none is left,
				// and excludes the entry being filled.
				selectedItem = m_needPrice.Where(x => !x.isDeliveried && x != viewModel).FirstOrDefault();
				if(selectedItem != null) selectedItem.isSelect = true;
			}
			// Any non-empty delivery clears progressImmediate before the delivery is passed
			// upward.
			progressImmediate = false;
			OnRemodelDelivery(m_model, price);
		}

		public string title
		{
			get { return m_model.remodel.name; }
		}

		public string lockedTitle
		{
			// The localized format string gets the required people count as its argument.
			get { return string.Format(GameString.GetString(Common_msg.REMODEL_PEOPLE_REQUIRE_LIMIT), m_model.remodel.requiredPeople); }
		}

		public string difficulty
		{
			get
			{
				var str = string.Empty;
				// One star per difficulty level: difficulty 2 gives "★★", and 0 gives an empty
				// string.
				for (int i = 0; i < m_model.remodel.difficulty; i++)
				{
					str += "★";
				}
				return str;
			}
		}

        public int currentDifficulty
        {
            get { return m_model.remodel.difficulty; }
        }

		public int maxDifficulty
		{
			// Fixed at 3 for every remodel, whatever the remodel's own difficulty.
			get { return 3; }
		}

		public SpriteRepresentation icon
		{
			get { return m_model.remodel.icon; }
		}

		/// <summary>
		/// Counts the develop action, then forwards the remodel model to the owner's callback.
		/// </summary>
		private void _OnDevelop()
		{
			developCount++;
			OnRemodelDevelop(m_model);
		}

		private void _OnDevelopComplete()
		{
			OnRemodelDevelopComplete(m_model);
		}

		private void _OnDevelopBoost()
		{
			OnRemodelDevelopBoost(m_model);
		}
    }

	/// <summary>
	/// One cost component of a remodel. It holds a pending deliveryCount and reads the delivered
	/// amount from the remodel model for its currency type or item.
	/// </summary>
	public class BuildingRemodelPriceViewModel : ViewModel
    {
		protected PriceSpriteRepresentation m_price;
        protected UserModel m_user;
		protected BuildingRemodelModel m_model;

        /// <summary>
        /// Starts as an empty lambda; the constructor adds the owner's handler, which receives this
        /// entry and the built PriceModel.
        /// </summary>
        public System.Action<BuildingRemodelPriceViewModel,PriceModel> OnPriceDelivery = (x, y) => {};


		public BuildingRemodelPriceViewModel(PriceSpriteRepresentation b, UserModel u, BuildingRemodelModel m, System.Action<BuildingRemodelPriceViewModel,PriceModel> act)
        {
            m_user = u;
            m_price = b;
			m_model = m;

			// Binds the view's command events to the protected handlers below.
			OnMinus += _OnMinus;
			OnPlus += _OnPlus;
			OnDelivery += _OnDelivery;
			OnSlideMove += _OnSlideMove;
			OnPriceDelivery += act;
        }

		public event Command OnSelect = () => { };
        public event Command OnMinus = () => { };
        public event Command OnPlus = () => { };
		public event Command OnDelivery = () => { };
		public event CommandWithArg OnSlideMove = (x) => { };


		// 필요 갯수
		public long num
        {
            get { return m_price.num; }
        }

		// 보유 갯수
        public long userNum
        {
			// The amount of this resource the user holds, read from the user model through the
			// price representation.
			get { return m_price.GetTargetValue(m_user); }
        }

		// 보유 갯수 (text)
		public string userNumText
		{
			get { return GameString.GetString(Common_msg.RANKUP_TAB_NUMBER_COUNT) + userNum; }
		}

        public SpriteRepresentation icon
        {
            get { return m_price.icon; }
        }

		public string name
		{
			get { return m_price.name; }
		}

		public string sliderText
		{ 
			get { return string.Format("x {0}", deliveryCount); } 
		}

        public string deliveryStatus
        {
            // The amount still to deliver, shown as plain text.
            get { return string.Format("{0}", num - deliveriedCount); }
        }

		public bool isDeliveried
		{
			// True only when the delivered amount exactly equals the required amount.
			get { return deliveriedCount == num; }
		}

		public bool isSelect
		{
			get;
			set;
		}

		public long deliveryCount
		{
			get;
			protected set;
		}

		public bool haveNum
		{
			get
			{
                return userNum > 0;
			}
		}

		/// <summary>
		/// 배송이 필요한 갯수.
		/// </summary>
		/// <value>The delivery need count.</value>
        public long deliveryNeedCount
        {
			// Kept at 1 or more, even when the entry is fully delivered (10 of 10 gives 1), so
			// sellCountRatio always divides by a positive number.
			get { return Math.Max(1, num - deliveriedCount); }
        }

		/// <summary>
		/// 배송이 가능한지 체크.
		/// </summary>
		/// <value><c>true</c> if is delievrable; otherwise, <c>false</c>.</value>
        public bool isDelievrable
        {
			get { return deliveryCount > 0; }
        }

		/// <summary>
		/// 배송된 아이템의 갯수
		/// </summary>
		/// <value>The deliveried count.</value>
        public virtual long deliveriedCount
        {
			get
			{
				// Coin, gold and point read their matching delivered totals. An item is matched by
				// item id in deliveredItems, and an unknown type or an unmatched item counts as 0.
				if (m_price is CoinSpriteRepresentation)
                {
                    return m_model.deliveredCoin;
                }
                else if (m_price is GoldSpriteRepresentation)
                {
					return m_model.deliveredGold;
                }
                else if (m_price is PointSpriteRepresentation)
                {
					return m_model.deliveredPoint;
                }
                else if (m_price is ItemSpriteRepresentation)
                {
					var model = m_model.deliveredItems.FirstOrDefault(x => x.item.id == (m_price as ItemSpriteRepresentation).GetItemModel().item.id);
					return model == null ? 0 : model.count;
                }
				return 0;
			}
        }

		public int deliveryEffectCount
		{
			get;
			private set;
		}

		public float sellCountRatio
		{
			get
            {
				// The pending share of the remaining need: 3 pending against a need of 6 gives
				// 0.5.
				return deliveryCount / (float)(deliveryNeedCount);
			}
		}

		/// <summary>
		/// If the user holds none, or pending already reaches the owned amount while more is still
		/// needed, the handler plays the error alert and does not increment. For example, holding 2
		/// with 2 pending and a need of 5 alerts. Otherwise it increments, up to the remaining
		/// need.
		/// </summary>
		protected void _OnPlus()
		{
			if (!haveNum || (deliveryCount >= userNum))
			{
				if (deliveryCount < deliveryNeedCount && !isDeliveried)
				{
					ShowAlertLog();
					SetDirty();
					return;
				}
			}

			if (deliveryCount < deliveryNeedCount && !isDeliveried) deliveryCount++;
			SetDirty();
		}

		protected void _OnMinus()
		{
            // Pending never drops below zero.
            if (deliveryCount > 0) deliveryCount--;
            SetDirty();
		}

		/// <summary>
		/// Puts the pending amount in the PriceModel slot that matches the representation: coin as
		/// a long in the first slot, gold or point as a non-negative int in the second or third,
		/// and any other type as a single-item list. The owner is notified before the pending count
		/// is reset, so the owner still reads it.
		/// </summary>
		protected void _OnDelivery()
		{
			PriceModel model;
            if (m_price is CoinSpriteRepresentation)
            {
				model = new PriceModel(deliveryCount, 0, 0);
            }
            else if (m_price is GoldSpriteRepresentation)
            {
				model = new PriceModel(0, Math.Max(0, (int)deliveryCount), 0);
            }
            else if (m_price is PointSpriteRepresentation)
            {
				model = new PriceModel(0, 0, Math.Max(0, (int)deliveryCount));
            }
            else
            {
                var itemModel = (m_price as ItemSpriteRepresentation).GetItemModel();
                var items = new List<ItemModel>();

				items.Add(new ItemModel(itemModel.item, Math.Max(0, (int)deliveryCount)));
				model = new PriceModel(0, 0, 0, items);
            }
			// Counts every delivery command, including one with zero pending that the owner
			// ignores.
			deliveryEffectCount++;
			OnPriceDelivery(this, model);
            deliveryCount = 0;
            SetDirty();
		}


		protected void _OnSlideMove(object value)
		{
			// The slider value is a fraction of the remaining need; 0.5 with a need of 8 asks for
			// 4.
			var dc = Round.ToLong((float)value * deliveryNeedCount);

			// A user holding none who asks for a positive amount on an unfinished entry gets the
			// alert, and the pending count stays as it was.
			if (!haveNum && dc > 0 && !isDeliveried)
			{
                ShowAlertLog();
                SetDirty();
                return;
            }

            // 최대와 최대 필요치에 대한 대응.
            dc = Math.Min(userNum, dc);
            // The requested amount is limited by the owned amount, then by the remaining need,
            // then raised to at least 0.
            if (dc > deliveryNeedCount) dc = deliveryNeedCount;
            dc = Math.Max(0, dc);
            deliveryCount = dc;
            SetDirty();
		}

		/// <summary>
		/// Plays the error sound and posts the insufficient-item message; the plus and slider
		/// handlers share it.
		/// </summary>
		protected void ShowAlertLog()
		{
            SoundManager.I.PlaySE("003_tap_error");
            AlertLog.I.AddMessage(GameString.GetString(Common_msg.INSUFFICIENT_ITEM_TITLE));
		}
	}
}
