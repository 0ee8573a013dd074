/*
 * View models for a building development level-up screen, built around one lab model and the user.
 * The outer view model creates a single item view model and hands it its own private handlers, so
 * each item action goes up through them to the public OnLabo* delegates and marks the outer model
 * dirty. The item view model splits the lab's required price into one price row per sprite
 * representation, keeps a single selected row, and reports delivery and development progress. Each
 * price row holds a pending delivery count set by plus, minus or slider, and on delivery builds a
 * PriceModel holding only its own kind, which it passes up through its callback. A separate view
 * model shows up to three reward icons and names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using President.Models;
using President.Models.Defs;
using Message;
using President.Grid;
using President.Views;

namespace President.ViewModels
{
	public class BuildingDevelopmentLevelUpViewModel : ViewModel
	{
		/// <summary>
		/// These delegates start as no-op lambdas, so calling them needs no null check even when no
		/// owner has set a handler.
		/// </summary>
		public System.Action<BuildingLaboModel, PriceModel> OnLaboDelivery = (x, y) => {};
		public System.Action<BuildingLaboModel> OnLaboDevelop = x => {};
		public System.Action<BuildingLaboModel> OnLaboDevelopBoost = x => {};
		public System.Action<BuildingLaboModel> OnLaboDevelopComplete = x => {};

		public BuildingDevelopmentLevelUpItemViewModel selectLevelUp { get; protected set; }

		public event Command OnRequestClose = delegate {};
		public event Command OnRequestBack = delegate {};

		public BuildingDevelopmentLevelUpViewModel(BuildingLaboModel l, UserModel u) : base()
		{
			// The item model adds these private handlers to its own no-op OnLabo* delegates, so
			// each item action reaches the public delegates here only through the four methods
			// below.
			this.selectLevelUp = new BuildingDevelopmentLevelUpItemViewModel(
				l, u,
				OnSelectItemDelivery,
				OnDevelop,
				OnDevelopBoost,
				OnDevelopComplete
			);
		}

		/// <summary>
		/// Each of the four handlers forwards to the matching public delegate first and marks this
		/// model dirty afterwards.
		/// </summary>
		void OnSelectItemDelivery(BuildingLaboModel model, PriceModel price)
		{
			this.OnLaboDelivery(model, price);
			this.SetDirty();
		}

		void OnDevelop(BuildingLaboModel model)
		{
			this.OnLaboDevelop(model);
			this.SetDirty();
		}

		void OnDevelopBoost(BuildingLaboModel model)
		{
			this.OnLaboDevelopBoost(model);
			this.SetDirty();
		}
		void OnDevelopComplete(BuildingLaboModel model)
		{
			this.OnLaboDevelopComplete(model);
			this.SetDirty();
		}

		void OnBack()
		{
			this.SetDirty();
		}
	}

	/// <summary>
	/// One level-up entry: it owns the price rows and tracks which row is selected, and it turns
	/// the view's Command events into calls on the lab-level delegates.
	/// </summary>
	public class BuildingDevelopmentLevelUpItemViewModel : ViewModel
	{
		public System.Action<BuildingLaboModel, PriceModel> OnLaboDelivery = (x, y) => {};
		public System.Action<BuildingLaboModel> OnLaboDevelop = x => {};
		public System.Action<BuildingLaboModel> OnLaboDevelopComplete = x => {};

		public System.Action<BuildingLaboModel> OnLaboDevelopBoost = x => {};
		public event Command OnSelect = delegate {};
		public event Command OnDevelop = delegate {};
		public event Command OnDevelopComplete = delegate {};
		public event Command OnDevelopBoost = delegate {};

		protected UserModel m_user;
		protected BuildingLaboModel m_labo;
		protected PriceModel m_price;

		public BuildingDevelopmentLevelUpPriceViewModel selectedItem { get; protected set; }

		protected List<BuildingDevelopmentLevelUpPriceViewModel> m_needPrice;

		protected List<DevelopBuildingModel> m_next;

		/// <summary>
		/// isLocked is fixed at false, so the two flags below depend only on the lab's flags and
		/// are never both true, because isCompletable splits them.
		/// </summary>
		public bool isLocked { get { return false; } }

		public bool isDevlopping { get { return !this.isLocked && this.m_labo.isdeveloping && !this.m_labo.isCompletable; } }
		public bool isDevlopCompletable { get { return !this.isLocked && this.m_labo.isdeveloping && this.m_labo.isCompletable; } }

		public TimeSpan remainingTime
		{
			get { return this.m_labo.remainingTime; }
		}
		public float currentTimeCount
		{
			// Seconds elapsed since developmentAt, measured against TimeProvider.time, for
			// comparing with totalTimeCount.
			get { return (float)(TimeProvider.time - this.m_labo.developmentAt).TotalSeconds; }
		}
		public float totalTimeCount
		{
			get { return (float)this.m_labo.developmentTime.TotalSeconds; }
		}
		public float currentDeliveryCount
		{
			// Each row adds its delivered fraction, so with 5 of 10 coins and 3 of 3 items the sum
			// is 0.5 + 1 = 1.5, on a scale where totalDeliveryCount equals the row count.
			get { return (float)this.m_needPrice.Sum(x => x.deliveriedCount / (float)x.num); }
		}
		public float totalDeliveryCount
		{
			get { return this.m_needPrice.Count; }
		}
		public string currentDeliveryPercent
		{
			// With the example above: floor(1.5 * 100 / 2) = 75, shown as "75%".
			get { return "{0:D}%".F(Mathf.FloorToInt(this.currentDeliveryCount * 100 / this.totalDeliveryCount)); }
		}

		public bool isSelected
		{
			get { return this.selectedItem != null; }
		}

		public bool canDevelop
		{
			get { return this.m_labo.isDevelopmentable; }
		}
		public bool isDeliveried
		{
			get { return this.m_labo.isDeliveried; }
		}

		public int developCount { get; private set; }
		/// <summary>
		/// Starts true and turns false at the first delivery handled by OnPriceDelivery; nothing
		/// here sets it back.
		/// </summary>
		public bool progressImmediate { get; private set; }

		public BuildingDevelopmentLevelUpItemViewModel(
			BuildingLaboModel l, UserModel u,
			System.Action<BuildingLaboModel, PriceModel> delivery,
			System.Action<BuildingLaboModel> develop,
			System.Action<BuildingLaboModel> developBoost,
			System.Action<BuildingLaboModel> developComplete
		) : base()
		{
			this.m_user = u;
			this.m_labo = l;
			// The lab's need values become a single PriceModel, and its sprite representations
			// below become the price rows.
			this.m_price = new PriceModel(l.needCoin, l.needGold, l.needPoint, l.needItems);

			// The internal handlers are subscribed to the public Command events, so a view raising
			// OnDevelop and the others runs them.
			this.OnDevelop += this._OnDevelop;
			this.OnDevelopComplete += this._OnDevelopComplete;
			this.OnDevelopBoost += this._OnDevelopBoost;

			this.OnLaboDelivery += delivery;
			this.OnLaboDevelop += develop;
			this.OnLaboDevelopBoost += developBoost;
			this.OnLaboDevelopComplete += developComplete;

			this.progressImmediate = true;

			// One price row per sprite representation, each given OnPriceDelivery as its delivery
			// callback.
			this.m_needPrice = new List<BuildingDevelopmentLevelUpPriceViewModel>(
				this.m_price.GetPriceSpriteRepresentations().Select(
					x => new BuildingDevelopmentLevelUpPriceViewModel(x, this.m_user, this.m_labo, OnPriceDelivery)
				)
			);
			foreach (var i in this.m_needPrice)
			{
				// Each handler captures its own row, so selecting a row marks that row and not the
				// last one in the list.
				var item = i;
				item.OnSelect += () =>
				{
					// Keeps a single selection: the previous row is cleared before the new one is
					// marked.
					if (this.selectedItem != null)
					{
						this.selectedItem.isSelect = false;
					}
					this.selectedItem = item;
					this.selectedItem.isSelect = true;
					this.SetDirty();
				};
			}

			// Buildings exactly one level above the lab's current level, taken once at
			// construction and kept in the session's order.
			this.m_next = GridFacade.Instance.session.developBuildongs.Where(x => x.level == this.m_labo.level + 1).ToList();
		}

		public List<BuildingDevelopmentLevelUpPriceViewModel> needPrice
		{
			get { return this.m_needPrice; }
		}

		/// <summary>
		/// Returns null when index i is past the end of m_next or when SafeGet finds no definition.
		/// </summary>
		BuildingParameterDef GetNextParamDef(int i)
		{
			if ( this.m_next.Count() > i )
			{
				var model = Def<BuildingParameterDef>.SafeGet(this.m_next[i].buildingParamId);
				if ( model != null ) return model;
			}
			return null;
		}

		/// <summary>
		/// The image order is reversed: image0 uses index 2 and image2 uses index 0, so with a
		/// single next building only image2 and isIcon2 are filled.
		/// </summary>
		public SpriteRepresentation image0
		{
			get
			{
				var model = GetNextParamDef(2);
				return model != null ? model.building.icon : null;
			}
		}

		public SpriteRepresentation image1
		{
			get
			{
				var model = GetNextParamDef(1);
				return model != null ? model.building.icon : null;
			}
		}

		public SpriteRepresentation image2
		{
			get
			{
				var model = GetNextParamDef(0);
				return model != null ? model.building.icon : null;
			}
		}

		public bool isIcon0
		{
			get { return this.image0 != null; }
		}

		public bool isIcon1
		{
			get { return this.image1 != null; }
		}

		public bool isIcon2
		{
			get { return this.image2 != null; }
		}

		/// <summary>
		/// True when that next building has an active skill, using the same reversed indexes as the
		/// images.
		/// </summary>
		public bool isSR0 { get { var m = GetNextParamDef(2); return m != null && m.building.activeSkill != null; } }
		public bool isSR1 { get { var m = GetNextParamDef(1); return m != null && m.building.activeSkill != null; } }
		public bool isSR2 { get { var m = GetNextParamDef(0); return m != null && m.building.activeSkill != null; } }




		void OnPriceDelivery(BuildingDevelopmentLevelUpPriceViewModel viewModel, PriceModel price)
		{
			// A delivery of zero or less does nothing, not even the callback.
			if (viewModel.deliveryCount <= 0) return;
			// This runs before the lab is updated, so the row just delivered still reads as
			// undelivered and is excluded by reference. For example, with num 10, 4 delivered and
			// 6 pending, selection moves to the first other unfinished row, or to none.
			if (viewModel.deliveryCount == viewModel.num - viewModel.deliveriedCount)
			{
				if (this.selectedItem != null) this.selectedItem.isSelect = false;
				this.selectedItem = this.m_needPrice.Where(x => !x.isDeliveried && !object.ReferenceEquals(x, viewModel)).FirstOrDefault();

				if (this.selectedItem != null)
				{
					this.selectedItem.isSelect = true;
				}
			}
			this.progressImmediate = false;
			// The lab and the single-kind price from the row go up to the outer handler.
			this.OnLaboDelivery(this.m_labo, price);
		}
		public string title { get { return "生産レベルを上げよう！"; } }

		public SpriteRepresentation icon { get { return SpriteRepresentation.Specialist("CB_UI_Icon_Development_A_019"); } }



		/// <summary>
		/// developCount counts develop presses on this instance before forwarding.
		/// </summary>
		void _OnDevelop()
		{
			this.developCount++;
			this.OnLaboDevelop(this.m_labo);
		}

		void _OnDevelopComplete()
		{
			this.OnLaboDevelopComplete(this.m_labo);
		}

		void _OnDevelopBoost()
		{
			this.OnLaboDevelopBoost(this.m_labo);
		}

		// 情報で出す為に処理追加
		protected void OnInfo0()
		{
			// Uses index 2, matching image0, and shows no panel when no definition exists.
			var param = this.GetNextParamDef(2);
			if ( param != null )
			{
				var info = new InfoWindowViewModel(param);
				SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("InfoWindowPanel", info);
			}
		}

		protected void OnInfo1()
		{
			var param = this.GetNextParamDef(1);
			if ( param != null )
			{
				var info = new InfoWindowViewModel(param);
				SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("InfoWindowPanel", info);
			}
		}

		protected void OnInfo2()
		{
			var param = this.GetNextParamDef(0);
			if ( param != null )
			{
				var info = new InfoWindowViewModel(param);
				SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("InfoWindowPanel", info);
			}
		}
		
	}

	/// <summary>
	/// One price row: the required amount of one coin, gold, point or item kind, with a pending
	/// count the user adjusts before delivering.
	/// </summary>
	public class BuildingDevelopmentLevelUpPriceViewModel : ViewModel
	{
		public System.Action<BuildingDevelopmentLevelUpPriceViewModel, PriceModel> OnPriceDelivery = (x, y) => {};

		public event Command OnSelect = delegate {};
		public event Command OnMinus = delegate {};
		public event Command OnPlus = delegate {};
		public event Command OnDelivery = delegate {};
		public event CommandWithArg OnSlideMove = delegate {};

		protected UserModel m_user;
		protected BuildingLaboModel m_labo;

		public BuildingDevelopmentLevelUpPriceViewModel(PriceSpriteRepresentation b, UserModel u, BuildingLaboModel l, System.Action<BuildingDevelopmentLevelUpPriceViewModel, PriceModel> act)
		{
			this.m_user = u;
			this.m_price = b;
			this.m_labo = l;

			this.OnMinus += this._OnMinus;
			this.OnPlus += this._OnPlus;
			this.OnDelivery += this._OnDelivery;
			this.OnSlideMove += this._OnSlideMove;

			this.OnPriceDelivery += act;
		}

		protected PriceSpriteRepresentation m_price;
		public long num { get { return this.m_price.num; } }

		public SpriteRepresentation icon { get { return this.m_price.icon; } }
		public string name { get { return this.m_price.name; } }

		/// <summary>
		/// How much of this kind the user holds, as read by the representation.
		/// </summary>
		public long userNum { get { return this.m_price.GetTargetValue(this.m_user); } }
		public string userNumText { get { return GameString.GetString(Common_msg.RANKUP_TAB_NUMBER_COUNT) + this.userNum; } }
		

		public string sliderText
		{
			get { return "x {0}".F(this.deliveryCount); }
		}
		public string deliveryStatus
		{
			get {return "{0}".F(this.num - this.deliveriedCount);}
		}
		public bool isDeliveried
		{
			get { return ( this.deliveriedCount == this.num ); }
		}
		public bool isSelect { get; set; }
		public long deliveryCount { get; protected set; }
		public bool haveNum { get { return this.userNum > 0; } }
		/// <summary>
		/// Never below 1, so a fully delivered row (num 5, delivered 5) gives 1, and the slider
		/// math and sellCountRatio never divide by zero.
		/// </summary>
		public long deliveryNeedCount { get { return Math.Max(1L, this.num - this.deliveriedCount); } }

		public bool isDelievrable { get { return this.deliveryCount > 0; } }

		/// <summary>
		/// The delivered total comes from the lab counter that matches the representation type;
		/// items are matched by item id, giving 0 when the lab has none of that item.
		/// </summary>
		public long deliveriedCount
		{
			get
			{
				if ( this.m_price is CoinSpriteRepresentation ) return this.m_labo.deliveredCoin;
				if ( this.m_price is GoldSpriteRepresentation ) return this.m_labo.deliveredGold;
				if ( this.m_price is PointSpriteRepresentation ) return this.m_labo.deliveredPoint;
				if ( this.m_price is ItemSpriteRepresentation )
				{
					var m = this.m_labo.deliveredItems.Where(x => x.item.id == (this.m_price as ItemSpriteRepresentation).GetItemModel().item.id ).FirstOrDefault();
					return m == null ? 0 : m.count;
				}
				return 0;
			}
		}

		public int deliveryEffectCount { get; private set; }

		public float sellCountRatio { get { return this.deliveryCount / (float)this.deliveryNeedCount; } }



		void _OnPlus()
		{
			// Plus is allowed when the user holds more than the current count, or the count has
			// reached the need, or the price is fully delivered. Each press still stops at
			// deliveryNeedCount, and adds nothing to a fully delivered price. The alert shows only
			// when holdings run out below the need.
			if ((this.haveNum && this.deliveryCount < this.userNum) || (this.deliveryCount >= this.deliveryNeedCount) || this.isDeliveried)
			{
				if (this.deliveryCount < this.deliveryNeedCount && !this.isDeliveried)
				{
					this.deliveryCount++;
				}
			}
			else if (this.deliveryCount < this.deliveryNeedCount)
			{
				this.ShowAlertLog();
			}
			this.SetDirty();
		}
		/// <summary>
		/// Minus stops at zero.
		/// </summary>
		void _OnMinus()
		{
			if (this.deliveryCount > 0)
			{
				this.deliveryCount--;
			}
			this.SetDirty();
		}
		void _OnDelivery()
		{
			// The price holds only this row's kind. Gold and point counts are cast to int and
			// clamped at 0, while coins stay long.
			PriceModel model;
			if (this.m_price is CoinSpriteRepresentation)
			{
				model = new PriceModel(
					this.deliveryCount, 0, 0
				);
			}
			else if (this.m_price is GoldSpriteRepresentation)
			{
				model = new PriceModel(
					0, Math.Max(0, (int)this.deliveryCount), 0
				);
			}
			else if (this.m_price is PointSpriteRepresentation)
			{
				model = new PriceModel(
					0, 0, Math.Max(0, (int)this.deliveryCount)
				);
			}
			else
			{
				// Any representation that is not coin, gold or point is treated as an item.
				var item = (this.m_price as ItemSpriteRepresentation).GetItemModel();
				var items = new List<ItemModel>();
				items.Add(new ItemModel(item.item, Math.Max(0, (int)this.deliveryCount)));
				model = new PriceModel(
					0, 0, 0, items
				);
			}

			this.deliveryEffectCount++;

			this.OnPriceDelivery(this, model);
			// Reset only after the callback, because OnPriceDelivery reads deliveryCount to decide
			// whether to move the selection.
			this.deliveryCount = 0;
			this.SetDirty();
		}
		void _OnSlideMove(object value)
		{
			// The slider fraction is scaled by the remaining need and rounded by Round.ToLong; for
			// example, 0.5 × 6 gives 3.
			long count = Round.ToLong((float)value * this.deliveryNeedCount);
			// When the user holds none and a positive amount is asked for on an unfinished row,
			// only the alert plays and deliveryCount stays as it was.
			if (!this.haveNum && count > 0 && !this.isDeliveried)
			{
				this.ShowAlertLog();
			}
			else
			{
				// Clamped to holdings, then to the need, then to zero: with 2 held and 3
				// requested, the count becomes 2.
				count = Math.Min(this.userNum, count);
				if (count > this.deliveryNeedCount)
				{
					count = this.deliveryNeedCount;
				}
				count = Math.Max(0, count);
				this.deliveryCount = count;
			}
			this.SetDirty();
		}
		void ShowAlertLog()
		{
			// Plays the error sound and adds the insufficient-item message.
			global::Singleton<SoundManager>.I.PlaySE("003_tap_error");
			global::Singleton<AlertLog>.I.AddMessage(GameString.GetString(Common_msg.INSUFFICIENT_ITEM_TITLE));
		}
	}

	/// <summary>
	/// Shows up to three rewards; name0 and get_image0 index the list directly, so the list must
	/// hold at least one reward.
	/// </summary>
	public class BuildingExpansionConvertGetViewModel : ViewModel
	{
		protected List<Reward> m_items;

		public BuildingExpansionConvertGetViewModel(List<Reward> items)
		{
			this.m_items = items;
		}

		/// <summary>
		/// Only ItemReward entries have an icon; any other reward type gives null.
		/// </summary>
		public SpriteRepresentation get_image0 { get { var m = m_items[0] as ItemReward; return m == null ? null : m.item.icon; } }
		public SpriteRepresentation get_image1 { get { if (m_items.Count() < 2) return null; var m = m_items[1] as ItemReward; return m == null ? null : m.item.icon; } }
		public SpriteRepresentation get_image2 { get { if (m_items.Count() < 3) return null; var m = m_items[2] as ItemReward; return m == null ? null : m.item.icon; } }
		/// <summary>
		/// For any count exactly one of the three flags is true; an empty list counts as isCount1.
		/// </summary>
		public bool isCount3 { get { return this.m_items.Count() >= 3; } }
		public bool isCount2 { get { return this.m_items.Count() == 2; } }
		public bool isCount1 { get { return this.m_items.Count() <= 1; } }

		public string name0 { get { return m_items[0].GetRewardName(); } }
		public string name1 { get { return m_items.Count() >= 2 ? m_items[1].GetRewardName() : string.Empty; } }
		public string name2 { get { return m_items.Count() >= 3 ? m_items[2].GetRewardName() : string.Empty; } }
	}
}
