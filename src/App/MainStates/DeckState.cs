/*
 * Opens deck editing only after the server returns cost limits for the buildings in the user's
 * decks. On failure, or when the deck panel is closed or accepted, it returns to MatchingState.
 */
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models;
using President.Models.Apis;
using President.Networking;
using President.ViewModels;

using UnityEngine;

namespace President.App.MainStates {

	public class DeckState : PlayingState {

		BasicPanel m_panel;
		DeckViewModel m_viewModel;

		public DeckState () : base() {}

		protected override void EnterImpl () {
			// Each field hash is sent once even if several decks share it, e.g. decks [a,b] and
			// [b,c] send [a,b,c].
			List<string> hashList = facade.loginUser.decks.SelectMany (d => d.fields).Distinct ().ToList();
			DeckCostLimit api = new DeckCostLimit{m_hashList = hashList};
			WithNetwork (api.RequestWithRetry (OnDeckCostLimit), null, false);
		}



		void OnAccept () {
			Close ();
		}

		public override void OnBack()
		{
			if (!ViewPanelsHide ())
			{
				// The view model exists only after a successful response, so Back before then does
				// nothing.
				if (m_viewModel != null)
				{
					m_viewModel.Close ();
				}
			}
		}
			
		protected void Close () {
			m_panel.Hide ();
			Enter<MatchingState> ();
		}

		void OnDeckCostLimit(Error e, DeckCostLimitModel limit)
		{
			if (!e.hasError) {
				m_viewModel = new DeckViewModel (facade.loginUser, limit.deckCostLimit, limit.otherAreaBuildings, limit.stockBuildings);
				m_basePanel = m_panel = GameUI.Instance.ShowDeck ();
				m_panel.GetComponent<Binders.BindingContext> ().SetViewModel (m_viewModel);
				m_viewModel.OnClose += Close;
				m_viewModel.OnAcceptEnd += OnAccept;
				panels.Manage (m_basePanel);
			} else {
				Enter<MatchingState> ();
			}
		}
	}
}
