/*
 * Collects coin owed by the user's coin-supplier buildings, using the completion time of an area
 * ability. The constructor fixes every amount in advance: for each available supplier it records a
 * collection time and adds that building's rounded coin to one total. PrepareImpl credits the
 * total and ExecuteImpl stamps each recorded building with its collection time. Both steps act
 * only when IsManageable holds.
 */
namespace President.Models
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    using MessagePack;

    using Grid;


    [MultiPlayAction(false)]
    [PresidentAction(ActionType.Ability_collectMerchantCoin, "ログイン時コイン回収")]
    public class CollectMerchantCoinAction : SingleTargetAction<AreaAbilityModel>
    {
        /// <summary>
        /// Pairs a building reference with the collectedAt time it will receive.
        /// </summary>
        public class SetCollectModel
        {
            [SerializableField("buildingHash")]
            public CollectionManager<BuildingModel>.Ref buildingHash;

            [SerializableField("time")]
            public DateTime time;
        }

        /// <summary>
        /// A single total for all buildings, built up in the constructor.
        /// </summary>
        [SerializableField("coin")]
        protected int m_coin;

        [SerializableField("setCollects")]
        protected List<SetCollectModel> setCollects = new List<SetCollectModel>();

        public CollectMerchantCoinAction() : base()
        {
        }

        public CollectMerchantCoinAction(AreaAbilityModel ability) : base(ability)
        {
            foreach (var building in currentSession.user.buildings.userBuildings[currentSession.user])
            {
                if (building.available && building.IsCoinSupplier())
                {
                    SetCollectModel model = new SetCollectModel();
                    model.time = building.GetLogoutCollectTime(ability.completedAt);
                    model.buildingHash = new CollectionManager<BuildingModel>.Ref(building);
                    setCollects.Add(model);
                    // Each building is rounded on its own before it is added. Example:
                    // increaseCoin 120 with GetCollectTimes 2.5 adds 300.
                    m_coin += Round.ToInt(building.increaseCoin * building.GetCollectTimes(ability.completedAt));
                }
            }
        }

        public override bool PrepareImpl(UserModel user)
        {
            if (IsManageable(user))
            {
                // Coin is credited in the preparation step, while the collection times are applied
                // in ExecuteImpl.
                user.coin += m_coin;
            }
            
            
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            if (IsManageable(user))
            {
                foreach (var setCollect in setCollects)
                {
                    var building = setCollect.buildingHash.GetValue(user.buildings);
                    // Sets the time computed at construction, not the current time.
                    building.SetCollectedAt(setCollect.time);
                }
            }

            return true;
        }
    }

}
