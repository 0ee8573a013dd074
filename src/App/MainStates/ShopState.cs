/*
 * Runs the in-game store while it is the active state. EnterImpl opens the build panel, wires its
 * events to the handlers here, and can jump to a store, building, category or gold view chosen by
 * a Setup call made before entering. Purchases branch by cost type and item kind: buildings go
 * through plot placement, and OnCompletePlot reads the price and item kept in fields; stored items
 * are confirmed and bought at once; land leads to the extend-direction state. Shortfalls open an
 * insufficient panel, and legal pages open a web view that re-enters this state. Hiding the panel
 * returns to InGameState, delayed while the app is paused.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Message;
using Assets.President.ViewModels;
using President.Networking;
using President.Models;
using President.Models.Apis;
using President.Models.Actions;
using President.Models.Actions.Storage;
using President.Models.Defs;
using President.Grid;
using President.Models.WebPage;
using President.ViewModels;
using President.Views;

namespace President.App.MainStates
{
	public class ShopState : PlayingState
	{
		/// <summary>
		/// The build panel, also assigned to m_basePanel; every purchase handler reads the current
		/// selection from it.
		/// </summary>
		private PanelBuild			m_panel;

		// 指定なし
		private Def<BuildingDef>.Ref m_building;

		// 指定なし
		private Def<StoreCategoryGroupDef>.Ref m_category;

		// 特定のストアを指定（消えないか涸れるかしたケースのリロードを想定）
		private IStoreDef m_store;

		// ショップに入る時にパネルを非表示状態に
		private bool m_hide;

		// ショップに入る時にゴールドの情報を表示にしておく
		private bool m_gold;

		// カテゴリとか何かが渡されてきた場合に頭金的な値
		private PriceModel m_extraPrice;

		// この状態中のみSEを積む(in実装見ると何故かこのStateだけ呼んで再生やめたりしてるらしい。良く分からないから何もしない時だけpopにしよう)
		private bool m_soundPushed;

		// 建物が建設されたときに
		private StoreItemViewModel m_selectedItem;

		public override bool trackable { get { return false; } }

		// True while the application is in the background (e.g. after opening an outside page).
		private bool paused;

		/// <summary>
		/// Records the pause flag. RequestFinish waits on it, and OnBack ignores input while it is
		/// true.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			paused = pauseStatus;
		}

		public ShopState()
			: base()
		{
		}

		/// <summary>
		/// The Setup calls only take effect on the next EnterImpl. If several are set, the
		/// precedence there is store, then building, then category, then hide, then gold.
		/// </summary>
		public void Setup(BuildingDef building)
		{
			m_building = building.Reference;
		}

		public void Setup(IStoreDef store)
		{
			m_store = store;
		}

		public void Setup(StoreCategoryGroupDef category)
		{
			m_category = category.Reference;
		}

		public void SetupClosePanel(bool hide)
		{
			m_hide = hide;
		}

		public void SetupViewGold(bool gold)
		{
			m_gold = gold;
		}

		protected override void EnterImpl()
		{
			m_basePanel = m_panel = GameUI.Instance.ShowBuild();
			panels.Manage(m_panel);
			// コールバックの設定
			m_panel.OnSelect += OnRequestBuy;
			m_panel.OnSelectGacha += OnRequestGacha;
			m_panel.OnGoldTos += OnGoldTos;
			m_panel.OnTerm += OnTerm;
			m_panel.OnComTrans += OnComTrans;
			m_panel.OnPayment += OnPayment;
			m_panel.OnChangeCategory += OnChange;
			m_panel.OnShowNews += OnShowNews;
			m_panel.OnGachaRule += OnGachaRule;
			// 開いたらこっちを表示する機能
			if (m_store != null) {
				// The jump is attached to PanelShowing, so the lambda runs when the panel raises
				// that event, and it reads the fields at that time.
				m_panel.PanelShowing += () => {
					m_panel.ShowBuilding(m_store);
				};
			} else if (m_building != null) {
				m_panel.PanelShowing += () => {
					m_panel.ShowBuilding(m_building.Value);
				};
			} else if (m_category != null) {
				m_panel.PanelShowing += () => {
					// EVENT categories use DontWaitShowCategory; every other category type goes
					// through ShowBuilding.
					if (m_category.Value.type == CategoryType.EVENT) {
						m_panel.DontWaitShowCategory(m_category.Value);
					} else {
						m_panel.ShowBuilding(m_category.Value);
					}
				};
			} else if (m_hide) {
				// Unlike the other options, hiding happens immediately rather than on
				// PanelShowing.
				m_panel.ClosePanel ();
			} else if (m_gold) {
				m_panel.PanelShowing += () => {
					m_panel.ShowGold();
				};
			}

			// Hiding the panel, including the hide at the m_hide branch and during plot placement,
			// routes into OnFinish.
			m_panel.PanelHided += OnFinish;
		}

		/// <summary>
		/// Undoes the EnterImpl subscriptions. If OnChange pushed gacha audio, it pops it and stops
		/// the looping firework SE so neither carries into the next state.
		/// </summary>
		protected override void LeaveImpl()
		{
			// コールバックの解除
			m_panel.OnSelect -= OnRequestBuy;
			m_panel.OnSelectGacha -= OnRequestGacha;
			m_panel.OnGoldTos -= OnGoldTos;
			m_panel.OnTerm -= OnTerm;
			m_panel.OnComTrans -= OnComTrans;
			m_panel.OnPayment -= OnPayment;
			m_panel.OnChangeCategory -= OnChange;
			m_panel.OnShowNews -= OnShowNews;
			m_panel.OnGachaRule -= OnGachaRule;
			if (m_soundPushed) {
				SoundManager.I.Pop();
				SoundManager.I.StopSE("014_e_hanabi", 0f);
				m_soundPushed = false;
			}
		}

		private void OnGoldTos()
		{
			ShowWebView (new GoldTOS());
		}

		private void OnComTrans()
		{
			ShowWebView (new CommercialTransactions());
		}

		private void OnPayment()
		{
			ShowWebView (new FundSettlement());
		}

		private void OnGachaRule(int id)
		{
			ShowWebView (new GachaRule(id));
		}

		private void OnTerm()
		{
			ShowWebView (new TermsOfService());
		}

		private void OnShowNews(string url)
		{
			ShowWebView (new News(url));
		}

		/// <summary>
		/// Leaves the shop for the web view. The close callback re-enters ShopState without a setup
		/// lambda.
		/// </summary>
		private void ShowWebView(IWebPage page)
		{
			Enter<SetUpStates.WebViewState>(state => {
				state.Initialize(page,() => {
					Enter<ShopState>();
				});
			});
		}

		private void OnChange(StoreCategoryGroupDef category)
		{
			// Gacha audio is pushed only once, guarded by m_soundPushed, so moving between two
			// gacha tabs does not stack pushes. Switching to any other category, or to a locked
			// gacha, pops it.
			if ((category.type == CategoryType.GACHA || category.type == CategoryType.GACHAEVENT) && !m_panel.isGachaLocked) {
				if (!m_soundPushed) {
					SoundManager.I.Push();
					SoundManager.Instance.PlayBGM("cty_bgm_Roulette_loop", 1f);
					SoundManager.Instance.PlaySE("014_e_hanabi", 1f, 1f, true);
					m_soundPushed = true;
				}
			} else {
				if (m_soundPushed) {
					SoundManager.I.Pop();
					SoundManager.I.StopSE("014_e_hanabi", 0f);
					m_soundPushed = false;
				}
			}
		}

		private void OnRequestGacha()
		{
			var item = m_panel.selectedGacha;
			if (item.isGold) {
				// For example, a cost of 300 with 200 gold shows InsufficientGold. Otherwise a
				// confirm dialog appears only when needGold is above 0.
				if (item.cost > facade.currentUser.gold) {
					ShowInsufficient(PayableResult.InsufficientGold);
				} else {
					if (item.model.needGold > 0) {
						var message = string.Format(GameString.GetString(Common_msg.CHECK_ROULETTE), GameString.GetString(Common_msg.GOLD), item.model.needGold);
						GameUI.Instance.ShowConfirmPanel(message, delegate () {
							SingletonBehaviour<Fade>.Instance.Out();
							Enter<GachaState>(state => {
								state.Model = item.model;
							});
						}, null);
					} else {
						SingletonBehaviour<Fade>.Instance.Out();
						Enter<GachaState>(state => {
							state.Model = item.model;
						});
					}
				}
			} else {
				// Item-cost gacha checks the full price and confirms with the needed item's name
				// and count. If the price cannot be met, it reports CannotFillItemByGold.
				if (currentUser.IsPayable(item.model.price)) {
					var message = string.Format(GameString.GetString(Common_msg.CHECK_ROULETTE), item.model.needItem.item.name, item.model.needItem.count);
					GameUI.Instance.ShowConfirmPanel(message, delegate () {
						SingletonBehaviour<Fade>.Instance.Out();
						Enter<GachaState>(state => {
							state.Model = item.model;
						});
					}, null);
				} else {
					ShowInsufficient(PayableResult.CannotFillItemByGold);
				}
			}
		}

		private void OnRequestBuy()
		{
			var selectedItem = m_panel.selectedItem;

			if (selectedItem.isBuyable) {

				if (selectedItem.isGoldCost) {
					// In a multi session, gold purchases always go through ConfirmGoldPanel. The
					// shop panel stays locked until that panel hides, whether or not OK was
					// pressed.
					if (facade.session.isMulti) {
						m_panel.Lock();
						SingletonBehaviour<PanelManager>.Instance.Show<ConfirmGoldPanel>("ConfirmGoldPanel", panel => {
							var message = string.Format(GameString.GetString(Common_msg.CONFIRM_PVP_BUY_GOLD), selectedItem.cost);
							panel.message = message;
							panel.goldCost = selectedItem.cost;
							panel.currentGold = currentUser.gold;
							panel.OnOk += () => {
								ProcessGoldBuyable(selectedItem.price, selectedItem);
							};
							panel.PanelHided += () => {
								m_panel.Unlock();
							};
						});
					} else {
						//二択
						IBuildingStoreItem sb = selectedItem.item as IBuildingStoreItem;
						StoreBuildingDef sbd = sb as StoreBuildingDef;
						// A single-quantity building goes straight to placement. Other building
						// items get a consumption warning first, and non-building items do nothing
						// here.
						if(sbd != null && sbd.quantity == 1) {
							// 1個ならそのまま購入
							ProcessGoldBuyable(selectedItem.price, selectedItem);

						} else if (sb != null){
							//2個以上なら警告出して悩ませて買わせる
							m_panel.Lock();
							gameUI.ShowConfirmPanel(GameString.GetString(Common_msg.CONFIRM_CONSUME_GOLD),()=>{
								ProcessGoldBuyable(selectedItem.price, selectedItem);
								m_panel.Unlock();
							},()=>{
								m_panel.Unlock();
							});
						}
					}
				} else {
					ProcessBuyable (selectedItem.price, selectedItem);
				}
			} else {
				ProcessNotBuyable (selectedItem);
			}
		}

		/// <summary>
		/// Only StoreBuildingDef items are handled. Quantity 1 starts placement, with the price and
		/// view model kept for OnCompletePlot. Larger quantities are paid in gold at once with no
		/// placement, and the alert's close marks the panel model dirty so the list refreshes.
		/// </summary>
		private void ProcessGoldBuyable(PriceModel price, StoreItemViewModel vm)
		{
			var sb = vm.item as StoreBuildingDef;
			if (sb != null) {
				if (sb.quantity == 1) {
					//建築しようとしている状態で
					m_extraPrice = price;
					m_selectedItem = vm;
					// The building level comes from the panel's current selection, not from vm.
					facade.PrepareStartPlot(sb, m_panel.selectedItem.level, OnCompletePlot);

					panels.Hide(m_panel);

				} else {
					//更地のみの購入は、配置残しが出来ないのでのイメージにゴールドを使用して購入(動作タイミング如何で仕様変更有)

					facade.currentUser.BuildingBuyWithGold(sb, (int)price.gold);
					var message = GameString.GetString(Common_msg.CONFIRM_BUILDING_BUY_GOLD);
					gameUI.ShowAlertDialog(string.Format(message,sb.name,sb.quantity),()=>{
						m_panel.model.SetDirty();
					});
				}
				return;
			}
		}

		/// <summary>
		/// The price is stored for every item kind, but OnCompletePlot only reads it for
		/// StoreBuildingDef.
		/// </summary>
		private void ProcessBuyable(PriceModel price, StoreItemViewModel vm)
		{
			// 頭金として他の要因でかなり支払っているかもしれないから今は保持
			m_extraPrice = price;
			if (vm.item is IBuildingStoreItem){

				m_selectedItem = vm;
				facade.PrepareStartPlot(vm.item as IBuildingStoreItem, m_panel.selectedItem.level,OnCompletePlot);
				
				// 建物の購入時に外部パネルを叩くとショップで実行中に購入失敗しポップアップを出す
				// 選択キャンセルするとだけどショップ中に出てしまうはことがあったのでpanelを隠す
				panels.Hide(m_panel);
			} else if(vm.item is StoreItemDef) {

				var item = (StoreItemDef)vm.item;
				// Storage capacity is checked before payment. If it is full, an alert is shown and
				// nothing is charged.
				if(!currentUser.items.Addable(item.item.item,(uint)item.item.count)) {

					AlertLog.I.AddMessage("倉庫容量がいっぱいです");

				} else {
					PayableResult result = currentUser.IsPayable(price);
					// PayableResult is tested as a condition, and when it fails the same value
					// picks the insufficient panel's texts.
					if (result) {
						m_panel.Lock();
						gameUI.ShowConfirmPanel(string.Format("{0}を購入しますか？", item.item.item.name), () => {
							// The coin effect is fired from screen centre with the negated price,
							// before BuyItem charges the user.
							var sh = SingletonBehaviour<DisplayManager>.Instance.UICamera.pixelHeight;
							var sw = SingletonBehaviour<DisplayManager>.Instance.UICamera.pixelWidth;

							SoundManager.I.PlaySE("047_e_build_shopping");
							CollectCoinEffect.I.ShotScreen(new Vector3(sw/2, sh/2, 1), price.Mul(-1));
							ExpStarController.I.AddNormalProduceUIStar(m_panel.transform, item.item.count, item.item.item.id, false);

							currentUser.BuyItem(item.item, price);
							m_panel.Unlock();
						}, () => {
							m_panel.Unlock();
						});
					} else {
						ShowInsufficient (result);
					}
				}
			} else if(vm.item is StoreLandDef) {
				// Land purchases may first start the extend tutorial. The chooser then receives
				// vm.cost, which it shows as the battle-point cost.
				CheckExtendTutorial(delegate() {
					Enter<SingleChooseExtendDirectionState>(s => {
						s.cost = vm.cost;
					});
				});

				panels.Hide(m_panel);
			}
		}

		/// <summary>
		/// The panel variable is captured before it is assigned; the handlers only run after Show
		/// has returned it. For InsufficientGold the title stays CONFIRM_GOLD, and Forward also
		/// opens the cash exchange view.
		/// </summary>
		private void ShowInsufficient(PayableResult result)
		{
			var model = new InsufficientViewModel(result);
			PanelInsufficient panel = null;
			model.OnForward += () => {
				if (result == PayableResult.InsufficientCoin || result == PayableResult.InsufficientItem|| result == PayableResult.CannotFillItemByGold) {
					panels.Hide(panel);
				} else {
					panels.Hide(panel);
					m_panel.ShowExchangeCash();
				}
			};
			model.OnBack += () => {
				panels.Hide(panel);
			};
			panel = SingletonBehaviour<PanelManager>.Instance.Show<PanelInsufficient>("InsufficientPanel", model);
			var titleId = Common_msg.CONFIRM_GOLD;
			if (result == PayableResult.InsufficientCoin) {
				titleId = Common_msg.CONFIRM_COIN;
			} else if (result == PayableResult.InsufficientItem || result == PayableResult.CannotFillItemByGold) {
				titleId = Common_msg.CONFIRM_ITEM;
			}
			panel.title.SetText(GameString.GetString(titleId));
			panel.SetButton(result);
			panels.Manage(panel);
		}

		/// <summary>
		/// The checks run in order: buy-count/level limit, then lock, then payable result. The lock
		/// message depends on the view-model subtype, and unlock conditions are shown with tags
		/// stripped.
		/// </summary>
		private void ProcessNotBuyable(StoreItemViewModel vm)
		{
			var result = vm.payableResult;
			if (vm.IsLimitedByBuyableCountAndLevel) {
				AlertLog.I.AddMessage(GameString.GetString(Common_msg.BUILDING_LIMIT_ALERT));
			} else {

				if(vm.locked) {
					if(vm is LandStoreItemViewModel) {
						AlertLog.I.AddMessage(GameString.GetString(Common_msg.BUILD_LIMITED));
					} else if (vm is EventStoreItemViewModel) {
						AlertLog.I.AddMessage(vm.unlockCondition.StripTagsRegex());
					} else if (vm is BuildingStoreItemViewModel) {
						AlertLog.I.AddMessage(vm.unlockCondition.StripTagsRegex());
					}else {
						AlertLog.I.AddMessage(GameString.GetString(Common_msg.BUILD_ERROR_FAILED_BY_POPULATION));
					}
				}
				else if (result == PayableResult.InsufficientGold || result == PayableResult.InsufficientCoin) {
					ShowInsufficient(result);
				} else if (result == PayableResult.InsufficientBattlePoint) {
					AlertLog.I.AddMessage(GameString.GetString(Common_msg.BUILD_ERROR_FAILED_BY_BATTLE_POINT));
				} else if (result == PayableResult.InsufficientItem) {
					// In a pseudo session the plain insufficient panel is shown. Otherwise the
					// missing items can be bought, and the final price is computed before the
					// panel opens and reused to retry ProcessBuyable.
					if (Session.current.isPseudo) {
						ShowInsufficient(result);
					} else {
						var price = vm.price;
						var items = price.items.ToList();
						var finalPrice = currentUser.GetFinalPrice(price);
						this.ShowBuyItemPanel(items, x => {
							ProcessBuyable(finalPrice, vm);
						});
					}

				} else {
					AlertLog.I.AddMessage(GameString.GetString(Common_msg.BUILD_ERROR_FAILED_BY_BUYABLE_LIMIT));
				}
			}
		}

		/// <summary>
		/// When placement is cancelled, the grid returns to normal mode. Otherwise a
		/// StoreBuildingDef is built with m_extraPrice, and a stock item is built at its own price.
		/// Positions are truncated to int.
		/// </summary>
		private void OnCompletePlot(Vector2 pos,bool rotated, bool canceled)
		{
			if(!canceled) {

				//建材のみ
				var sb = m_selectedItem.item as StoreBuildingDef;
				if (sb != null) {

					// While the BUY_FREE feature is on, buyNow is false.
					bool buyNow = !SingletonBehaviour<GridFacade>.Instance.features[FeatureType.BUY_FREE];

					currentUser.Build(m_extraPrice,sb,(int)pos.x,(int)pos.y,rotated,buyNow);
					
				} else { 
					//ストック消化
					var sb2 = m_selectedItem.item as StockStoreItemModel;
					if (sb2 != null) {
						currentUser.BuildFromStock(sb2.GetPrice(currentUser), sb2.building, sb2.level, (int)pos.x,(int)pos.y,rotated);
					}
				}
			} else {
				facade.StartNormal();
			}
		}
		
		public void OnFinish() {

			if (isActiveState) {
				// The coroutine is used so the transition can wait for the app to resume.
				StartCoroutine(RequestFinish());
			}
		}
		
		private IEnumerator RequestFinish(){
			// The loop waits one frame per yield while paused. Activity is checked again
			// afterwards because another state may have taken over meanwhile.
			while(paused) {
				yield return 0;
			}
			if (isActiveState) {
				Enter<InGameState>();
			}
		}

		public override void OnBack()
		{
			if (paused) return;

			// InGameState is entered only when ViewPanelsHide returns false.
			if (isActiveState && !ViewPanelsHide()) {
				Enter<InGameState>();
			}
		}

		/// <summary>
		/// The callback runs even when the tutorial state was entered just before, and the session
		/// is marked dirty in both cases.
		/// </summary>
		private void CheckExtendTutorial(Action callback)
		{
			var scene = SceneDef.Get("TUTORIAL_EXTEND_INSTRUCTION");
			if (scene != null && !scene.IsFinish(currentUser)) {
				Enter<StartTutorialState> (x => {
					x.Setup(scene);
				});
			}

			Session.current.SetDirty();
			callback.Invoke ();
		}
	}
}
