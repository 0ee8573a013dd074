/*
 * BattleRewardModel holds one battle reward entry: a rank, an order, a base reward, and the
 * personal-performance rate and boosted value. The extension method recovers how much the
 * performance bonus added to the base reward.
 */
using UnityEngine;

namespace President.Models
{
	public class BattleRewardModel : ModelBase
	{
		[SerializableField("rank")]
		private int m_rank;
		[SerializableField("order")]
		private int m_order;
		[SerializableField("reward")]
		private Reward m_reward;

		/// <summary>
		/// extraValue is the reward value with personal results applied, and rate is that bonus as
		/// a percentage.
		/// </summary>
		[SerializableField("extraValue", "個人成績反映後の値")]
		[Optional]
		public XorInt extraValue;

		[SerializableField("rate", "個人成績による追加報酬割合")]
		[Optional]
		public XorInt rate;

		public BattleRewardModel()
		{
		}

		public int rank
		{
			get { return m_rank; }
		}

		public int order
		{
			get { return m_order; }
		}

		public Reward reward
		{
			get { return m_reward; }
		}

		public static BattleRewardModel CreateDummy()
		{
			BattleRewardModel model = new BattleRewardModel();

			var reward = new BattlePointReward();
			reward.value = 1000;
			model.m_reward = reward;

			// 個人成績に応じて加算されてきた量の加算比率
			// 計算には小数点以下は切り捨て
			model.rate = 160;

			// 個人成績を含んだ値
			model.extraValue = (int)reward.value * (int)model.rate / 100;

			return model;
		}
	}

	internal static class BattleRewardModelExtensions
	{
		/// <summary>
		/// The method tries each known reward type in turn and returns extraValue minus that
		/// reward's base value. For the dummy model the result is 1600 − 1000 = 600.
		/// </summary>
		public static int GetExtraValueOffset(this BattleRewardModel model)
		{
			var coinReward = model.reward as CoinReward;
			if (coinReward != null)
			{
				return model.extraValue - (int)coinReward.value;
			}

			var goldReward = model.reward as GoldReward;
			if (goldReward != null)
			{
				return model.extraValue - (int)goldReward.value;
			}

			var battlePointReward = model.reward as BattlePointReward;
			if (battlePointReward != null)
			{
				return model.extraValue - (int)battlePointReward.value;
			}

			var itemReward = model.reward as ItemReward;
			if (itemReward != null)
			{
				return model.extraValue - (int)itemReward.value;
			}

			var buildingReward = model.reward as BuildingReward;
			if (buildingReward != null)
			{
				return model.extraValue - (int)buildingReward.value;
			}

			// A null reward or any other reward type gives an offset of 0.
			return 0;
		}
	}
}
