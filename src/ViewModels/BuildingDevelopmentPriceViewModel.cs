/*
 * Lets the player choose how much of one required price (coin, gold, points or a single item) to
 * hand in toward a building's development. Plus, minus and slider commands adjust a pending
 * deliveryCount, bounded by what the user holds and what remains. Delivery builds a PriceModel for
 * that amount, reports it through OnPriceDelivery and clears the pending count. Delivered totals
 * are read from the development model each time rather than stored here.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using President.Models;
namespace	President.ViewModels
{
	
	public class BuildingDevelopmentPriceViewModel : ViewModel
	{
		
		public BuildingDevelopmentPriceViewModel(PriceSpriteRepresentation b, Models.UserModel u, Models.DevelopBuildingModel m, System.Action<BuildingDevelopmentPriceViewModel,Models.PriceModel> act)
		{
			m_user = u;
			m_price = b;
			m_dev = m;
			this.OnMinus += this._OnMinus;
			this.OnPlus += this._OnPlus;
			this.OnDelivery += this._OnDelivery;
			this.OnSlideMove += this._OnSlideMove;
			this.OnPriceDelivery += act;
		}

		protected PriceSpriteRepresentation m_price;
		protected Models.UserModel m_user;
		protected Models.DevelopBuildingModel m_dev;

		public event Command OnSelect = () => { };
		public event Command OnMinus = () => { };
		public event Command OnPlus = () => { };
		public event Command OnDelivery = () => { };
		public event CommandWithArg OnSlideMove = (x) => { };
		public System.Action<BuildingDevelopmentPriceViewModel,Models.PriceModel> OnPriceDelivery = (x, y) => { };


		public long num {
			get { return m_price.num; }
		}
		public SpriteRepresentation icon {
			get { return m_price.icon; }
		}
		public string name {
			get {
				return m_price.name;
			}
		}
		public long userNum {
			get { return m_price.GetTargetValue(m_user); }
		}
		public string userNumText {
			get { return GameString.GetString(Message.Common_msg.RANKUP_TAB_NUMBER_COUNT) + userNum; }
		}
		public string sliderText {
			get { return string.Format("x {0}", deliveryCount); }
		}
		public string deliveryStatus {
			get { return string.Format("{0}", num - (deliveriedCount)); }
		}
		public bool isDeliveried {
			get { return deliveriedCount == num; }
		}
		public bool isSelect {
			get;
			set;
		}
		public long deliveryCount {
			get;
			protected set;
		}
		public bool haveNum {
			get { return userNum > 0; }
		}
		public long deliveryNeedCount {
			// This is the remaining amount, but at least 1, so sellCountRatio never divides by
			// zero once the entry is fully delivered.
			get { return System.Math.Max(1, num - deliveriedCount); }
		}
		public bool isDelievrable {
			get { return (deliveryCount > 0); }
		}

		public long deliveriedCount {
			get
			{
				// Picks the delivered total by representation type. Items are matched by item id
				// and count as 0 when none has been delivered yet.
				if (m_price is CoinSpriteRepresentation)
				{
					return m_dev.deliveredCoin;
				}
				else if (m_price is GoldSpriteRepresentation)
				{
					return m_dev.deliveredGold;
				}
				else if (m_price is PointSpriteRepresentation)
				{
					return m_dev.deliveredPoint;
				}
				else if (m_price is ItemSpriteRepresentation)
				{
					var item = m_dev.deliveredItems.FirstOrDefault(x => x.item.id == (m_price as ItemSpriteRepresentation).GetItemModel().item.id);
					return (item == null) ? 0 : item.count;
				}
				return 0;
			}
		}
		public int deliveryEffectCount {
			get;
			private set;
		}
		public float sellCountRatio {
			get {
				return this.deliveryCount / (float)this.deliveryNeedCount;
			}
		}
		private void _OnPlus(){
			// If the user holds none, or the pending count already equals their holdings, pressing
			// plus while the entry is still short shows the alert instead. With num 10, 7
			// delivered and 2 held, the third press alerts.
			if (!haveNum || deliveryCount >= userNum){
				if (deliveryCount < deliveryNeedCount && !isDeliveried){
					ShowAlertLog ();
					SetDirty();
					return;
				}
			}
			if (deliveryCount < deliveryNeedCount && !isDeliveried) {
				deliveryCount ++;
			}
			SetDirty();
		}
		private void _OnMinus(){
			if (deliveryCount > 0) {
				deliveryCount --;
			}
			SetDirty();
		}
		private void _OnDelivery(){
			Models.PriceModel res;

			// Only the component matching this entry is filled; gold, points and items are
			// narrowed to int and clamped at zero.
			if (m_price is CoinSpriteRepresentation) {
				res = new Models.PriceModel(deliveryCount, 0, 0);
			} else if (m_price is GoldSpriteRepresentation) {
				res = new Models.PriceModel(0,System.Math.Max(0,(int)deliveryCount), 0);
			} else if (m_price is PointSpriteRepresentation) {
				res = new Models.PriceModel(0,0,System.Math.Max(0,(int)deliveryCount));
			} else {
				var item = (m_price as ItemSpriteRepresentation).GetItemModel();
				var list = new List<Models.ItemModel>();
				list.Add(new Models.ItemModel(item.item, System.Math.Max(0,(int)deliveryCount)));
				res =new Models.PriceModel(0,0,0,list);
			}
			deliveryEffectCount++;
			// Reported before deliveryCount is reset, since the receiving handler reads the
			// pending count to decide on selection.
			OnPriceDelivery((this),res);
			deliveryCount = 0;
			SetDirty();
		}
		private void _OnSlideMove(object value){
			// The slider value is a fraction of the remaining need: 0.5 with 4 remaining proposes
			// 2, which is then clamped to holdings, to the need and to zero.
			long newCount = Round.ToLong((float)value * this.deliveryNeedCount);
			// Without holdings, a positive proposal on an unfinished entry shows the alert and
			// leaves deliveryCount unchanged.
			if (!haveNum && newCount > 0 && !isDeliveried){
				ShowAlertLog ();
			} else {
				newCount = System.Math.Min(userNum , newCount);
				if (newCount > deliveryNeedCount) {
					newCount = deliveryNeedCount;
				}
				newCount = System.Math.Max(0, newCount);
				this.deliveryCount = newCount;
			}
			SetDirty();
		}
		private void ShowAlertLog ()
		{
			Singleton<SoundManager>.I.PlaySE("003_tap_error", -1f, 0f, false);
			Singleton<AlertLog>.I.AddMessage(GameString.GetString(Message.Common_msg.INSUFFICIENT_ITEM_TITLE));
		}


	}
}
