/*
 * Runs the social exchange screen. It fetches exchange info, builds a new view model from each
 * response and binds it to the base panel. The view model's request, refresh, donate and close
 * events are routed to server calls. A donation updates the list for display at once and is
 * counted in m_processing until its call ends; if it fails, the list is cleared and fetched again.
 * Request and refresh use the view model's refreshed flag as a lock, and closing waits for pending
 * donations before entering InGameState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Message;
using President.Models;
using President.Models.Apis;
using President.Networking;
using President.Binders;
using President.ViewModels;
using President.Views;

namespace President.App.MainStates
{
	public class ExchangeState : President.App.MainStates.PlayingState
	{
		/// <summary>
		/// Replaced on every RefreshExchange, so closures created earlier may still refer to an
		/// older instance or its list.
		/// </summary>
		private SocialExchangeInfoViewModel m_viewModel;
		/// <summary>
		/// Number of donations sent but not yet finished; _Close waits for this to reach zero.
		/// </summary>
		private int m_processing;
		/// <summary>
		/// Set on the first close, so repeated back or close events start only one _Close
		/// coroutine.
		/// </summary>
		private bool m_closed;
		
		public ExchangeState()
		{
		}
		
		protected override void EnterImpl()
		{
			// RefreshExchange binds through m_basePanel's BindingContext, so the panel has to be
			// assigned before the Exchange result is handled.
			this.ProcessApi(new Exchange(), RefreshExchange);
			
			m_basePanel = panels.Show<BasicPanel>("SocialPanel", m_viewModel);
		}
		
		private void HandleRequest()
		{
			if (!m_viewModel.refreshed) {
				return;
			}
			// Stays false while the call is out, so repeated taps are ignored; the last callback
			// sets it back, and HandlePrepareRequestExchange also restores it.
			m_viewModel.refreshed = false;
			
			this.ProcessApi(new PrepareRequestExchange(), HandlePrepareRequestExchange, false, () => {
				m_viewModel.refreshed = true;
			});
		}
		
		private void HandleRefresh()
		{
			if (!m_viewModel.refreshed) {
				return;
			}
			// On success RefreshExchange builds a new view model whose refreshed flag is already
			// true.
			m_viewModel.refreshed = false;
			
			this.ProcessApi(new Exchange(), RefreshExchange, false, () => {
				m_viewModel.refreshed = true;
			});
		}
		
		private void HandleDonate(SocialExchangeInfoModel info, SocialExchangeViewModel exchange, GameObject go)
		{
			// For example, holding 3 items with a donate unit of 5 shows the alert and sends
			// nothing.
			if (exchange.havingItemCount < exchange.model.donateUnit) {
				ShowAlert(GameString.GetString(Common_msg.INSUFFICIENT_ITEM));
				return;
			}
			
			// Every entry is put into a pending state while the response is awaited;
			// CompleteDonate in RevertTemporaryDonate undoes it.
			m_viewModel.list.ForEach(x => x.PrepareDonate(exchange)); // NOTE: レスポンス待ちの間のうごめき
			++m_processing;
			
			ShotEffect(go, exchange.rewardPoint);
			// The list is captured now so the revert touches the same entries even if
			// RefreshExchange replaces m_viewModel in the meantime.
			var list = m_viewModel.list;
			
			this.ProcessApi(
				new Donate(exchange.model.id, exchange.model.rewardPoint),
				r => HandleRequestDonate(r, info, exchange, list),
				true,
				() => RevertTemporaryDonate(list, exchange, true)
				);
		}
		
		private void ShotEffect(GameObject go, int value)
		{
			var fx = Instantiate(Resources.Load("Effects/ef_social_donate", typeof(SocialDonateEffect))) as SocialDonateEffect;
			fx.Invoke(go.transform.position, TransformMarker.Retrieve("SOCIAL_DONATE_EFFECT_GOAL").transform.position);
			CollectCoinEffect.I.Shot(go.transform.position, new List<int> { value });
		}
		
		private void HandleRequestDonate(None request, SocialExchangeInfoModel info, SocialExchangeViewModel exchange, List<SocialExchangeViewModel> otherExchanges)
		{
			RevertTemporaryDonate(otherExchanges, exchange, false);
			
			Transform effectOrigin = TransformMarker.Retrieve("SOCIAL_EXCHANGE_REWARD").transform;
			
			// Donate applies the donation to the model and the session user; only when it returns
			// true is the point reward added.
			if (exchange.model.Donate(Session.current.user, info)) {
				global::Singleton<ExpStarController>.Instance.AddRewardToPresent(effectOrigin, info.pointReward);
			}
			// The list is null after a failed donation cleared it to force a refetch.
			if (m_viewModel.list != null) {
				m_viewModel.SetDirtyExchanges();
			}
			m_viewModel.SetDirty();
		}
		
		private void RevertTemporaryDonate(List<SocialExchangeViewModel> otherExchanges, SocialExchangeViewModel exchange, bool failed = false)
		{
			// Each donation reaches this once, from the success handler or from the failure
			// callback, which keeps m_processing balanced.
			--m_processing;
			otherExchanges.ForEach(x => x.CompleteDonate(exchange));
			
			if (failed) {
				m_viewModel.list = null;
				m_viewModel.SetDirty();
				
				this.ProcessApi(new Exchange(), RefreshExchange, false);
				
				m_viewModel.SetDirty();
			}
		}
		
		private void HandlePrepareRequestExchange(PrepareRequestExchange.Result result)
		{
			m_viewModel.refreshed = true;
			
			var items = result.GetRequestableItems();
			var viewModel = ItemListViewModel.Create(items);
			var panel = panels.Show<BasicPanel>("ItemSelectPanel", viewModel);
			foreach (ItemViewModel item_ in viewModel.GetItems()) {
				// Copying into a per-iteration local gives each OnSelect handler its own item.
				var item = item_;
				item.OnSelect += () => HandleSelectItem(item, panel);
			}
			viewModel.OnRequestClose += () => panels.Hide(panel);
			
		}
		
		private void HandleSelectItem(ItemViewModel item, BasicPanel panel)
		{
			string message = string.Format("{0}を{1}個リクエストします", item.name, item.num);
			gameUI.ShowConfirmPanel(message, () => {
				panels.Hide(panel);
				this.ProcessApi(
					new RequestExchange(item.def),
					RefreshExchange
				);
			}, () => {
			});
		}
		
		private void RefreshExchange(SocialExchangeInfoModel r)
		{
			m_viewModel = new SocialExchangeInfoViewModel(r);
			m_viewModel.refreshed = true;
			m_viewModel.OnRequest += HandleRequest;
			m_viewModel.OnRefresh += HandleRefresh;
			// The response r is captured as the info passed to every donation made through this
			// view model.
			m_viewModel.OnDonate += (m, o) => HandleDonate(r, m, (GameObject)o);
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnRequestBack += Close;
			m_viewModel.SetDirty();

			Session.current.exchangeRatioValue = r.ratioValue;

			var binding = m_basePanel.GetComponent<BindingContext>();
			binding.SetViewModel(m_viewModel);
		}
		
		private void Close()
		{
			if (!m_closed) {
				m_closed = true;
				StartCoroutine(_Close());
			}
		}
		
		public  override void OnBack()
		{
			Close();
		}
		
		private IEnumerator _Close()
		{
			// Polls once per frame until every pending donation has completed or been reverted.
			while (m_processing > 0) {
				yield return 0;
			}
			
			this.Enter<InGameState>();
		}
	}
}
