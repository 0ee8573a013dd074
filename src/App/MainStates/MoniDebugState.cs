/*
 * Shows a debug panel of one gacha's ad images. Setup stores the gacha id, entering fetches the
 * gacha list and shows the panel for the gacha with that id, and closing returns to the in-game
 * state.
 */
using System.Linq;
using President.Networking;
using President.ViewModels;
using President.Models;
using President.Models.Apis;

namespace President.App.MainStates
{
	public class MoniDebugState : PlayingState
	{
		private int m_gachaId;

		public MoniDebugState()
		{
		}

		public void Setup(int gachaId)
		{
			m_gachaId = gachaId;
		}

		protected override void EnterImpl()
		{
			ProcessApi<GachaListModel>(
				new GachaList(),
				Refresh,
				false);
		}

		void Refresh(GachaListModel res)
		{
			// This gives null when no gacha has the id stored by Setup.
			var gacha = res.gachas.FirstOrDefault(g => g.id == m_gachaId);
			var viewModel = new MoniDebugViewModel(gacha);
			viewModel.OnRequestClose += Close;
			m_basePanel = panels.Show<BasicPanel>(
				"MoniPanel", viewModel);
		}

		void Close()
		{
			Enter<InGameState>();
		}
	}
}
