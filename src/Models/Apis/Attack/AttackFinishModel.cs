/*
 * Holds an attack's outcome: rank, destroyed building count, reward list and star count. These
 * fields are marked with the response keys they are read from. The numeric ones are kept as XorInt
 * and cast to int when read through their properties. The count of buildings that could be
 * destroyed has no response key, so callers fill it through its setter. Two factories build
 * results locally instead of from a response: one with fixed sample values, and one for the
 * tutorial that uses a scene definition's rewards.
 */
using UnityEngine;
using System.Collections.Generic;

using President.Models;
using President.Models.Defs;
using President.Models.Apis;
using President.Networking;

namespace President.Models.Apis.Attack {
    public class AttackFinishModel
    {
        
        [SerializableField("rank", "総合結果")]
        private XorInt m_rank;

        [SerializableField("buildingsAttackedCount", "破壊した建物数")]
        private XorInt m_destroyCount;

        /// <summary>
        /// 破壊できた数
        /// </summary>
        private int m_attackableCount;


        /// <summary>
        /// サーバ完全準拠バトルで獲得した報酬リスト
        /// </summary>
        [SerializableField("itemsAcquired", "獲得アイテム")]
        private List<Reward> m_rewards;

        [SerializableField("star", "獲得スター数")]
        private XorInt m_stars;

        public AttackFinishModel()
        {
        }


        public int rank { get { return (int)m_rank; } }
        public int destroyCount { get { return (int)m_destroyCount; } }
        public int attackableCount { get { return m_attackableCount; } set { m_attackableCount = value; } }

        public List<Reward> rewards { get { return m_rewards; } }
        public int stars { get { return (int)m_stars; } }

        public bool isTutorial { get; private set; }


        /// <summary>
        /// Builds a sample result without a request. The same item reward instance is added twice,
        /// so the list has four entries but only three distinct objects. Stars are left unset.
        /// </summary>
        public static AttackFinishModel CreateDummy()
        {
            var model=new AttackFinishModel();

            // Assigning plain ints to XorInt fields relies on XorInt converting implicitly from
            // int.
            model.m_rank = 5;
            model.m_destroyCount = 99;

            ItemReward r=new ItemReward();
            r.item=Def<President.Models.Defs.ItemDef>.Get(1);
            r.value=999;

            model.m_rewards = new List<Reward>();

            model.m_rewards.Add(r);
            model.m_rewards.Add(r);

            BattlePointReward bp=new BattlePointReward();
            bp.value = 9999;
            model.m_rewards.Add(bp);

            CoinReward coin=new CoinReward();
            coin.value = 999999;
            model.m_rewards.Add(coin);

            return model;
        }

        /// <summary>
        /// The tutorial result uses a fixed rank of 5 and 3 stars. Only the destroy count comes
        /// from the caller, and the rewards come from the scene.
        /// </summary>
        public static AttackFinishModel CreateTutorialReward(SceneDef scene,int destroyCount)
        {
            var model = new AttackFinishModel();

            model.m_rank = 5;
            model.m_destroyCount = destroyCount;
            model.m_rewards = scene.rewards;
            model.m_stars = 3;

            return model;
        }
    }
}
