/*
 * Extends the ranking view model for a results screen. It keeps a reward-mode flag, a rank that
 * starts at 1, and a reward list. The list is exposed as a coin entry, a battle point entry and
 * all remaining rewards. The second class only holds three review-prompt commands, each defaulting
 * to an empty handler.
 */
using System.Linq;
using System.Collections.Generic;
using President.Models;

namespace President.ViewModels
{
	public class ResultViewModel : RankingViewModel
	{
		public bool rewardMode { get; private set; }
		public int rank { get; private set; }
		private List<MissionRewardViewModel> m_rewards;

		public MissionRewardViewModel coinReward
		{
			get
			{
				// If the list has no coin reward, a new view model around an empty CoinReward is
				// returned, so bindings never receive null.
				return m_rewards.FirstOrDefault(x => x.reward is CoinReward) == null ?
					new MissionRewardViewModel(new CoinReward()) :
					m_rewards.FirstOrDefault(x => x.reward is CoinReward);
			}
		}

		public MissionRewardViewModel battlePointReward
		{
			get
			{
				return m_rewards.FirstOrDefault(x => x.reward is BattlePointReward) == null ? 
					new MissionRewardViewModel(new BattlePointReward()) : 
					m_rewards.FirstOrDefault(x => x.reward is BattlePointReward);
			}
		}

		public IEnumerable<MissionRewardViewModel> rewards
		{
			get
			{
				// Returns the list minus whatever the battle point and coin properties return.
				return m_rewards.Except(battlePointReward).Except(coinReward);
			}
		}

        public ResultViewModel(IEnumerable<RankedUserModel> ranks)
			: base(ranks, false, true)
		{
			OnOk = ()=>
			{
            };
            rank = 1;
			m_rewards = new List<MissionRewardViewModel>();
		}

		public Command OnOk;

        private void rewardToggle()
        {
            // Flips the mode, then marks the view model dirty so the change is picked up.
            rewardMode = !rewardMode;
            SetDirty();
        }
    }

	public class ReviewViewModel : ViewModel
	{
        public Command OnOk = () => { };

		public Command OnLater = () => { };

		public Command OnNever = () => { };
	}
}
