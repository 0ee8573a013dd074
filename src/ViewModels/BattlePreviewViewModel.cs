/*
 * Exposes a tournament's display fields and its per-rank reward amounts for a preview screen,
 * reading everything live from the tournament and user given to the constructor. The coin and
 * battle point properties for ranks 1 to 4 each call one of two helpers, which filter the
 * tournament's rewards by rank and take the first reward of the wanted type.
 */
using UnityEngine;
using System.Linq;
using President.Models;
using System;

namespace President.ViewModels
{
	/// <summary>
	/// PVP説明の View の ViewModel
	/// </summary>
	public class BattlePreviewViewModel : BasicViewModel
	{
		TournamentModel m_model;
		UserModel m_user;

		public BattlePreviewViewModel(TournamentModel model, UserModel user)
		{
			m_model = model;
			m_user = user;
		}

		public TournamentModel model {
			get { return m_model; }
		}

		public UserModel user {
			get { return m_user; }
		}

		public string name {
			get { return m_model.name; }
		}

		public bool isNew {
			get { return false; }
		}
		
		public int people {
			get { return m_model.maxPlayers; }
		}

		public string timelimit {
			get { return m_model.time.FormatTimeSpan (); }
		}

		public bool isPlaylimit {
			// An endAt left at default(DateTime) counts as no play limit, and playlimit then
			// returns that default value.
			get { return m_model.endAt != default(DateTime); }
		}

		public DateTime playlimit {
			get { return m_model.endAt; }
		}

		public int coin {
			get { return m_model.coin; }
		}

		public SpriteRepresentation image {
			get { return SpriteRepresentation.Common (m_model.fileName); }
		}

		// ------- 以下は報酬表示用

		public int coin1st {
			get { return GetCoinReward(1); }
		}
		public int coin2nd {
			get { return GetCoinReward(2); }
		}
		public int coin3rd {
			get { return GetCoinReward(3); }
		}
		public int coin4th {
			get { return GetCoinReward(4); }
		}
		public int bp1st {
			get { return GetBattlePointReward(1); }
		}
		public int bp2nd {
			get { return GetBattlePointReward(2); }
		}
		public int bp3rd {
			get { return GetBattlePointReward(3); }
		}
		public int bp4th {
			get { return GetBattlePointReward(4); }
		}

		private int GetCoinReward(int rank) 
		{
			// If several coin rewards share a rank, only the first counts; its amount depends on
			// the user, and a rank with no coin reward yields 0.
			var rewards = model.rewards.Where(m => m.rank == rank).Select(m => m.reward);
			var coinReward = rewards.Where(r => r is CoinReward).FirstOrDefault() as CoinReward;
			if (coinReward != null) {
				return coinReward.GetAmount(m_user);
			}
			return 0;
		}

		private int GetBattlePointReward(int rank) 
		{
			var rewards = model.rewards.Where(m => m.rank == rank).Select(m => m.reward);
			var battlePointReward = rewards.Where(r => r is BattlePointReward).FirstOrDefault() as BattlePointReward;
			if (battlePointReward != null) {
				return battlePointReward.GetAmount(m_user);
			}
			return 0;
		}

		public Command OnForward = () => { };
	}
}
