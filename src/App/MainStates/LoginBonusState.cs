/*
 * Shows the daily login bonus, then picks the next state. EnterImpl locks the UI and grid input,
 * then either uses a model and error given through Setup or requests the bonus over the network.
 * Both paths reach HandleLoginBonus, which reboots on error and otherwise calls Foward to preload
 * reward icons and show the bonus panel. Update polls the shown panel, and once it is unavailable
 * EnterNextState moves to the login slot, a news web view or InGameState. Links sent from the web
 * view are parsed by GoTo and dispatched by scheme to shop, battle, social, visit or account
 * states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Grid;
using President.ViewModels;
using President.Models;
using President.Models.Defs;
using President.Views;
using President.Models.WebPage;

namespace President.App.MainStates
{
	public class LoginBonusState : PlayingState
	{ 
		/// <summary>
		/// Holds the text after the goto: prefix until GoTo runs with it on the next frame.
		/// </summary>
		private string m_gotoParam        = string.Empty;

		/// <summary>
		/// Set by the icon load callbacks; LeaveImpl releases this asset and clears the field.
		/// </summary>
		private AssetHolder m_assetTodayBonusIcon = null;

		/// <summary>
		/// Polled by Update; it holds first the bonus panel and later the news web view, so closing
		/// either one advances the state.
		/// </summary>
		private Panel m_panel = null;

		private Error m_error;
		private LoginBonusModel m_loginBonus;
		private PanelWebView m_panelWebView;

		public LoginBonusState()
		{
		}

		protected override void EnterImpl()
		{
			GameUI.Instance.Lock();
			SingletonBehaviour<GridInput>.Instance.Lock();
			// LeaveImpl sets the limit back to END.
			SingletonBehaviour<AssetDownloader>.Instance.SetLimitPriority(LoadingPriority.IMMEDIATE);

			// With a model given through Setup no request is made, and m_error is passed on as
			// given. Setup must therefore supply a non-null Error, since HandleLoginBonus reads
			// e.hasError.
			if (m_loginBonus != null)
			{
				HandleLoginBonus(m_error, m_loginBonus);
			}
			else
			{
				WithNetwork(
					HttpManager.I.LoginBonus(
						HandleLoginBonus
					)
				);
			}
		}

		private void HandleLoginBonus(Error e, LoginBonusModel lb)
		{
			if (e.hasError == false)
			{
				// エラーが無かった場合、モデルを保存して処理を進める
				m_loginBonus = lb;
				Foward();
			}
			else
			{
				// エラーの場合、エラー内容を表示して、リブートを行わせる
				GameUI.Instance.ShowAlertDialog(e.message, () =>
				{
					Main.RebootImmediate();
				});
			}
		}

		public void Setup(LoginBonusModel lb, Error e)
		{
			m_error = e;
			m_loginBonus = lb;
		}

		public void Foward()
		{
			// With no bonus model the UI is unlocked here, because the icon callback that would
			// otherwise unlock it never runs.
			if (m_loginBonus == null)
			{
				GameUI.Instance.Unlock();
				SingletonBehaviour<GridInput>.Instance.Unlock();
				EnterNextState();
				return;
			}

			Session.current.user.notice += 1;

			StartCoroutine(this.LoadRewardIcon(
				this.m_loginBonus.bonusList,
				() =>
				{
					// UI のロックを解除
					GameUI.Instance.Unlock();
					SingletonBehaviour<GridInput>.Instance.Unlock();
					// ハンドリングパネルを表示
					this.m_panel = GameUI.Instance.ShowLoginBonus(this.m_loginBonus);
				}
			));
		}

		IEnumerator LoadRewardIcon(List<LoginBonusModel.Bonus> bonuses, Action onComplete)
		{
			// 今日もらえるボーナスアセットを先読み
			foreach (var bonus in bonuses)
			{
				var iconOnToday = bonus.reward.GetIcon();
				iconOnToday.priority = LoadingPriority.IMMEDIATE;
				iconOnToday.Load(asset => this.m_assetTodayBonusIcon = asset);
			}

			onComplete.SafeInvoke();
			yield break;
		}

		protected override void LeaveImpl()
		{
			SingletonBehaviour<AssetDownloader>.Instance.SetLimitPriority(LoadingPriority.END);
			if (this.m_assetTodayBonusIcon != null)
			{
				this.m_assetTodayBonusIcon.RequestRelease("default");
				this.m_assetTodayBonusIcon = null;
			}

			// インゲームモード（スロットがある場合は、その後）
			StartCoroutine(SingletonBehaviour<GridFacade>.Instance.StartInitializeEffect(
				()=>
				{
					SingletonBehaviour<GridFacade>.Instance.StartNormal();
				}
			));
		}

		protected override void Update()
		{
			base.Update();

			if (this.m_panel == null)
			{
				return;
			}

			// Fires for whichever panel is current, the bonus panel or the news web view; for the
			// web view, a close callback may already have entered InGameState.
			if (this.m_panel.isAvailable == false)
			{
				EnterNextState();
			}
		}

		/// <summary>
		/// 他のステートへ遷移
		/// </summary>
		private void EnterNextState()
		{
			// A slot in the bonus model takes priority over news.
			if (m_loginBonus != null && m_loginBonus.slot != null)
			{
				Enter<LoginSlotState>(s => s.Setup(m_loginBonus.slot));
			}
			else
			{
				// First throws if no SceneDef has this name; until the player finishes that
				// tutorial scene, news is skipped.
				var ss = Def<SceneDef>.GetAll().First(x => x.name == "TUTORIAL_ROULETTE_INSTRUCTION");

				if (ss.IsFinish(Session.current.user) == false)
				{ 
					Enter<InGameState>();
					return;
				}

				var pPrefsModel = manager.playerPrefsModel;
				var loginModel = this.manager.currentLoginModel as SingleLoginModel;

				// 種類が違ったらトップへ送る
				if (loginModel == null)
				{
					Enter<InGameState>();
					return;
				}

				// Players with zero or fewer total play days go straight to the game.
				if (loginModel.totalPlayDayCount <= 0)
				{
					Enter<InGameState>();
					return;
				}

				// ニュースIDが更新されていたら表示して、最後に見たニュースを更新する
				if (pPrefsModel.LastNewsId != loginModel.newsId)
				{
					pPrefsModel.LastNewsId = loginModel.newsId;
					pPrefsModel.Save();
					ShowWebView(new News());
				}
				else
				{
					Enter<InGameState>();
				}
			}
		}

		private void ShowWebView(IWebPage page)
		{
			WebViewViewModel viewModel = new WebViewViewModel(page.title);
			viewModel.OnRequestClose += () =>
			{
				SingletonBehaviour<Main>.Instance.isShowWebView = false;
				m_panelWebView.DestroyWebView();
				m_panelWebView.Hide();
				
				// Enters InGameState only if this state is still the current one when the view
				// closes.
				if (this.manager.GetState() is LoginBonusState)
				{
					Enter<InGameState>();
				}
				
			};
			
			viewModel.OnRequestBack += () =>
			{
				SingletonBehaviour<Main>.Instance.isShowWebView = false;
				m_panelWebView.DestroyWebView();
				m_panelWebView.Hide();
				
				if (this.manager.GetState() is LoginBonusState)
				{
					Enter<InGameState>();
				}
				
			};
			
			SingletonBehaviour<Main>.Instance.isShowWebView = true;
			m_panelWebView = President.Views.PanelManager.Instance.Show<PanelWebView>(page.panelPrefab, viewModel);
			// OnWebViewEvent is wired up only after the panel reports that it is shown.
			m_panelWebView.PanelShowed += () => App.MainStates.SetUpStates.WebViewState.WebViewSetUp(m_panelWebView, page, OnWebViewEvent);
			m_panel = m_panelWebView;
		}

		private void OnWebViewEvent(string msg)
		{
			if (msg.StartsWith("goto:"))
			{
				m_gotoParam = msg.Substring("goto:".Length);
				// The web view is destroyed and GoTo runs on the next frame, not inside this
				// callback.
				manager.InvokeAfterFrame(() =>
				{
					SingletonBehaviour<Main>.Instance.isShowWebView = false;
					m_panelWebView.DestroyWebView();
					m_panelWebView.Hide();
					GoTo(m_gotoParam);
				});
			}
			else if (msg.StartsWith("onload"))
			{
				// A page that reports onload also switches to InGameState while this state is
				// still current.
				if (this.manager.GetState() is LoginBonusState)
				{
					Enter<InGameState>();
				}
			}
		}

		private void GoTo(string param)
		{
			// new Uri throws if the text is not an absolute URI.
			var url = new Uri(param);

			// query 部分（?以下の部分）を抽出する
			// query が無かった場合は、空文字が返ってくることになっている
			var path = url.LocalPath;

			// Example: the query ?id=12&sale&a=b=c gives id=12 and sale=true, and a=b=c is
			// dropped. An empty query gives one empty part, which is skipped. For a repeated key,
			// the later value wins.
			var getParams = url.Query.TrimStart('?').Split('&');
			var queries = new Dictionary<string, string>();

			foreach(var a in getParams)
			{
				var query = a.Split('=');
				if (query.Length == 1)
				{
					if (!String.IsNullOrEmpty(query[0]))
					{
						queries[query[0]] = "true";
					}
					continue;
				}
				if (query.Length != 2)
				{
					continue;
				}
				queries[query[0]] = query[1];
			}


			// Unknown schemes do nothing and leave the current state as it is.
			switch (url.Scheme)
			{
			case "shop":
				GoToShop(path, queries);
				break;
			case "pvp":
				Enter<MatchingState>();
				break;
			case "social":
				Enter<FriendSelectState>();
				break;
			case "visit":
				GoToOfficialCity(queries);
				break;
			case "advance":
				this.Enter<SetUpStates.AccountMenuState>();
				break;
			}


		}

		void GoToShop(string path, IDictionary<string, string> param)
		{
			// gold enters InGameState before opening the exchange screen. building and gacha
			// schedule their screen and then enter ShopState, while category schedules it without
			// changing state.
			if(path == "gold")
			{
				this.Enter<InGameState>();
				GameUI.Instance.ShowExchangeCash();
			}
			else if(path == "category")
			{
				string idString;
				int id;
				if(param.TryGetValue("id",out idString) == false || int.TryParse(idString,out id)==false)
				{
					
				}
				else
				{
					var def = Def<StoreCategoryGroupDef>.Get(id);
					//カテゴリ情報を直指定して行きたい画面へ飛ばす。
					GameUI.Instance.ScheduleStoreCategory(def);
				}
				return;
			}
			else if(path == "building")
			{
				string idString;
				int id;
				if(param.TryGetValue("id",out idString) == false || int.TryParse(idString,out id)==false)
				{
					
				}
				else
				{
					var def = Def<BuildingDef>.Get(id);
					//建物情報を直指定して行きたい画面へ飛ばす。
					GameUI.Instance.ScheduleShowBuilding(def);
					this.Enter<ShopState>();
				}
			}
			else if(path == "gacha")
			{
				// A missing or unparsable gacha id falls back to 0.
				int id;
				string idString;
				if(param.TryGetValue("id",out idString) == false)
				{
					idString = "0";
				}
				if(int.TryParse(idString,out id) == false)
				{
					id = 0;
				}
				GameUI.Instance.ScheduleShowGacha(id);
				this.Enter<ShopState>();
			}
			else if(path == "index")
			{
				string idString;
				int id;
				// index acts only on a valid integer id; otherwise nothing happens.
				if(param.TryGetValue("id",out idString) ==true && int.TryParse(idString,out id)==true)
				{
					GameUI.Instance.ScheduleShowIndex(id);
					this.Enter<ShopState>();
				}
			}
		}


		void GoToOfficialCity(IDictionary<string, string> param)
		{
			// Fields absent from the query keep their LogUserModel defaults.
			var user = new LogUserModel();

			string idString;
			int id;
			if(param.TryGetValue("id",out idString)==true && int.TryParse(idString,out id)==true)
			{
				user.id = id;
			}

			if(param.TryGetValue("region",out idString)==true)
			{
				user.region = idString;
			}
			// official defaults to true when absent; an unparsable value makes bool.TryParse set
			// it to false.
			bool  isOfficial = true;
			if(param.TryGetValue("official",out idString)==true)
			{
				bool.TryParse(idString,out isOfficial);
			}

			Enter<VisitFriendConnectionState>(state =>state.SetUserModel(user,isOfficial));


		}
	}
}
