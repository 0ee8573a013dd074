/*
 * Shows the podium result of a ranked match using the base ranking view with server-supplied
 * ranks. The info button is disabled by passing false for hasInfo. Rank starts at 1. Coin and
 * battle point rewards are exposed separately from the rest, and a default reward is built when
 * one is missing.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using President.Models;

namespace President.ViewModels
{
    public class ResultPodiumViewModel : RankingViewModel
    {
        private List<MissionRewardViewModel> m_rewards;

        public Command OnOk = new Command(() => { });

        public ResultPodiumViewModel(IEnumerable<RankedUserModel> ranks) : base(ranks, false)
        {
            rank = 1;
            // Starts empty, so both reward getters return new default rewards until entries exist.
            m_rewards = new List<MissionRewardViewModel>();
        }

        public bool rewardMode { get; private set; }

        public int rank { get; private set; }

        public MissionRewardViewModel coinReward
        {
            get
            {
                if (m_rewards.FirstOrDefault(x => x.reward is CoinReward) == null)
                {
                    // Returns a fresh zero-value coin reward rather than null so the view can
                    // always bind to one.
                    return new MissionRewardViewModel(new CoinReward());
                }
                return m_rewards.FirstOrDefault(x => x.reward is CoinReward);
            }
        }

        public MissionRewardViewModel battlePointReward
        {
            get
            {
                if (m_rewards.FirstOrDefault(x => x.reward is BattlePointReward) == null)
                {
                    return new MissionRewardViewModel(new BattlePointReward());
                }
                return m_rewards.FirstOrDefault(x => x.reward is BattlePointReward);
            }
        }

        public IEnumerable<MissionRewardViewModel> rewards
        {
            get
            {
                // Removes the coin and battle point rewards from the list because they have their
                // own getters. A default reward built by a getter is not in the list, so nothing
                // is removed for it.
                return m_rewards.Except(battlePointReward).Except(coinReward);
            }
        }
    }
}
