/*
 * Shapes a tournament's rewards for a reward-info screen in three layers: the tournament view
 * model groups rewards by rank, each rank view model splits coin and battle point amounts from
 * other items, and each item view model gives an icon and a formatted amount. Every amount is
 * computed for the user passed down through all layers.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using President.Models;

namespace President.ViewModels
{
	public class BattleRewardInfoViewModel : BasicViewModel
	{
		TournamentModel m_model;
		UserModel m_user;

		public BattleRewardInfoViewModel(TournamentModel model, UserModel user)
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

		public int people
		{
			get { return m_model.maxPlayers; }
		}

		public string timelimit {
			get { return m_model.time.FormatTimeSpan (); }
		}
		
		public bool isPlaylimit {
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

		public bool isTeamBattle {
			get { return m_model.isTeam; }
		}

		public IEnumerable<BattleRewardEachRankViewModel> rewards {
			// Groups are sorted by ascending rank, and a rank with no rewards gets no entry; the
			// sequence is rebuilt on each read.
			get { return m_model.rewards.GroupBy (r => r.rank).OrderBy (g => g.Key).Select (g => new BattleRewardEachRankViewModel (g, m_user)); }
		}

		/// <summary>
		/// 救済マッチの報酬
		/// </summary>
		/// <value>The friend match rewards.</value>
		public IEnumerable<BattleRewardEachRankViewModel> friendMatchRewards {
			get { return m_model.friendMatchRewards.GroupBy (r => r.rank).OrderBy (g => g.Key).Select (g => new BattleRewardEachRankViewModel (g, m_user)); }
		}

		public Command OnFoward = () => {};
	}

	public class BattleRewardEachRankViewModel : ViewModel
	{
		IEnumerable<BattleRewardModel> m_rewards;
		UserModel m_user;
		public BattleRewardEachRankViewModel(IEnumerable<BattleRewardModel> rewards, UserModel user)
		{
			m_rewards = rewards;
			m_user = user;
		}
		
		public int coin { get {
			// The as cast turns other reward types into null before NotNull; the first remaining
			// coin reward gives the amount, otherwise 0.
			var coinReward = m_rewards.Select (r => r.reward as CoinReward).NotNull ().ElementAtOrDefault (0);
			return coinReward != null ? coinReward.GetAmount (m_user) : 0;
		} }

		public int bp { get {
			var battlePointReward = m_rewards.Select (r => r.reward as BattlePointReward).NotNull ().ElementAtOrDefault (0);
			return battlePointReward != null ? battlePointReward.GetAmount (m_user) : 0;
		} }

		/// <summary>
		/// Coin and battle point rewards are left out here because coin and bp already show them.
		/// </summary>
		public IEnumerable<BattleRewardViewModel> rewardItems { get { return m_rewards.Where (r => !(r.reward is CoinReward) && !(r.reward is BattlePointReward)).Select (r => new BattleRewardViewModel (r.reward, m_user)); } }
	}
	
	public class BattleRewardViewModel : BasicViewModel
	{
		Reward m_reward;
		UserModel m_user;
		public BattleRewardViewModel(Reward reward, UserModel user)
		{
			m_reward = reward;
			m_user = user;
		}
		
		public SpriteRepresentation icon { get { return m_reward.GetIcon(); } }
		/// <summary>
		/// N0 formats with group separators and no decimals, e.g. 12345 becomes 12,345 in a culture
		/// that uses commas.
		/// </summary>
		public string num { get { return m_reward.GetAmount(m_user).ToString("N0"); } }
	}
}
