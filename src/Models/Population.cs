/*
 * Works out a user's population totals, the coin figures for the current area and a balance value
 * from that user's buildings and areas. Calculate first lets the buildings extend their effect
 * ranges, then CalculateImpl resets and rebuilds every figure, then it refreshes the session's
 * area people if they were flagged. changedBuildings and the per-hash population cache decide
 * which buildings are counted again and which reuse a cached count. The cleared changedBuildings
 * set stays empty until the next change is recorded. PopulationLevelMobModel is a separate
 * serialized pair of a mob reference and a count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using President.Models.Skills;
using President.Models.Defs;

namespace President.Models
{
    public class Population
    {
        #region server field
        private XorLong m_currentPeople = new XorLong();
        private XorLong m_currentAreaPeople = new XorLong();
        private XorLong m_peopleCapacity = new XorLong();
        private XorLong m_currentAreaMaxCoin = new XorLong();
        private XorInt m_innerAreaBoostTimeRate = new XorInt();
        private XorLong m_spaMaxCoin = new XorLong();
        #endregion

        /// <summary>
        /// Caches the people counted for each building, keyed by building hash. CalculateImpl reads
        /// and writes the copy on Session.current.user.population, which need not be this instance.
        /// </summary>
        private Dictionary<string, long> m_hashPopulations = new Dictionary<string, long>();
        //これが空じゃなければ、Populationがもう一度計算される。そして、計算後にこれはクリアされる
        public HashSet<BuildingModel> changedBuildings = new HashSet<BuildingModel>();

        #region server param
        private static Logger logger = new Logger("population");
        /// <summary>
        /// 現在の住人数
        /// </summary>
        public long currentPeople
        {
            get { return m_currentPeople; }
            private set { m_currentPeople = value; }
        }

        /// <summary>
        /// 現在のエリア内の住人数
        /// </summary>
        public long currentAreaPeople
        {
            get { return m_currentAreaPeople; }
            private set { m_currentAreaPeople = value; }
        }

        /// <summary>
        /// 住人数上限
        /// </summary>
        public long peopleCapacity
        {
            get { return m_peopleCapacity; }
            private set { m_peopleCapacity = value; }
        }

        /// <summary>
        /// エリア内に滞在した時に得られる最大のコイン
        /// </summary>
        public long currentAreaMaxCoin
        {
            get { return m_currentAreaMaxCoin; }
            private set { m_currentAreaMaxCoin = value; }
        }

        /// <summary>
        /// エリア内にいた場合の、最大コイン獲得数を得られるタイムスパン
        /// </summary>
        public TimeSpan currentAreaIncreaseTime { get; private set; }

        /// <summary>
        /// 郊外エリアのスキルの影響を反映した自領のエリア内のスキル時間増加比率
        /// </summary>
        public int innerAreaBoostTimeRate
        {
            get { return m_innerAreaBoostTimeRate; }
            private set { m_innerAreaBoostTimeRate = value; }
        }

        /// <summary>
        /// 現在のＳＰの増収(名前ではＳＰになっているけど、ここに格納されているのは生成コインの合計値です)
        /// </summary>
        public long spaMaxCoin
        {
            get { return m_spaMaxCoin; }
            private set { m_spaMaxCoin = value; }
        }

        public Dictionary<string, long> hashPopulations
        {
            get { return m_hashPopulations; }
            set { m_hashPopulations = value; }
        }

        #endregion


        #region client param
        /// <summary>
        /// Unlike supportRateForDisplay, this ratio is not clamped. For example, 150 people against
        /// a capacity of 100 gives 1.5, and a capacity of 0 gives 0.
        /// </summary>
        public float peopleRate { get { return peopleCapacity != 0 ? (float)currentPeople / peopleCapacity : 0; } }
        public float tutorialBias { get; set; }
        public int supportBias { get; set; }

        private XorInt m_peopleBias = new XorInt();
        public int peopleBias
        {
            get { return m_peopleBias; }
            set { m_peopleBias = value; }
        }
        public BalanceValue balance { get; set; }
        #endregion

        public float supportRateForDisplay
        {
            get
            {
                if (peopleCapacity == 0)
                    return 0;
                return Mathf.Clamp01((float)currentPeople / peopleCapacity);
            }
        }

        public void Initialize(UserModel user, AreaModel area) { }
        public void Apply() { }
        /// <summary>
        /// Ranges are extended before the counts so that building values reflect the current effect
        /// ranges. isUpdatePeople is reset right after the area update, so the update runs once for
        /// each time the flag is set.
        /// </summary>
        public void Calculate(UserModel user, Buildings buildings)
        {
            buildings.ExtendEffectRamge(user);
            CalculateImpl(user, buildings);
            //国民数に更新が入っていたらエリア駅周辺の人口も更新
            if (Session.current.isUpdatePeople)
            {
                Session.current.UpdateAreaPeople(true);
                Session.current.isUpdatePeople = false;
            }
        }
        private void CalculateImpl(UserModel user, Buildings buildings)
        {
            // The total starts from the client-side peopleBias rather than 0, and all the area
            // figures start again from their neutral values. The boost rate starts at 100.
            long currentPeople = peopleBias;
            long peopleCapacity = 0;
            currentAreaPeople = 0;
            currentAreaMaxCoin = 0;
            currentAreaIncreaseTime = TimeSpan.Zero;
            innerAreaBoostTimeRate = 100;
            spaMaxCoin = 0;
            double maxCoinPerMinute = 0.0;

            //人口建物かレベルアップ建物が入っている場合は建設会社も更新
            if(changedBuildings.Count > 0)
            {
                // A change to any building also marks each building that has a skill with an
                // AreaPeopleBuildingCondition, and each unavailable building, together with the
                // buildings they support. For a skill building, the inner loop stops at its first
                // matching skill.
                foreach(var b in user.buildings.Where(x => x.availablePassiveSkills.Any()))
                {
                    foreach(var s in b.availablePassiveSkills)
                    {
                        if(s.condition is AreaPeopleBuildingCondition)
                        {
                            changedBuildings.Add(b);
                            changedBuildings.AddRange(b.supportings);
                            break;
                        }
                    }
                }
                foreach(var b in user.buildings.Where(x => !x.available))
                {
                    changedBuildings.Add(b);
                    changedBuildings.AddRange(b.supportings);
                }
            }

            // This loop only covers the population buildings listed for this user.
            foreach (var building in buildings.populationBuildings[user])
            {
                long currentBuildingPeople = 0;

                if (!string.IsNullOrEmpty(building.hash))
                {
                    // A building is counted again in multiplayer, when nothing changed, when it
                    // changed itself, while the tutorial is running, or when its hash has no
                    // cached value. In every other case the cached count is reused. A building
                    // without a hash is never cached and adds 0 people.
                    if (Session.current.isMulti || changedBuildings.Count <= 0 || changedBuildings.Contains(building)
                        || SingletonBehaviour<Tutorial.TutorialController>.Instance.processing || !Session.current.user.population.hashPopulations.TryGetValue(building.hash, out currentBuildingPeople))
                    {
                        currentBuildingPeople = building.GetCurrentPeople();
                    }
                    Session.current.user.population.hashPopulations[building.hash] = currentBuildingPeople;
                }

                currentPeople += currentBuildingPeople;
                peopleCapacity += building.GetPeopleCapacity();
            }

            //人口は計算した時点で更新のフラグは消去される
            changedBuildings.Clear();

            //if cs-dsk
            if (Session.current.user.area.isCommercialInnerArea)
            {
                foreach (var building in buildings.coinBuildings[user])
                {
                    // Each building's coin is floored to an int before it is summed.
                    int buildingMaxCoin = (int)Math.Floor(building.GetIncreaseCoin());
                    currentAreaMaxCoin += buildingMaxCoin;
                    double time = building.GetIncreaseTime().TotalMinutes;
                    if (time > 0)
                    {
                        // This builds a combined coins-per-minute rate. A building with a zero
                        // increase time adds its coins to the maximum but nothing to the rate.
                        maxCoinPerMinute += buildingMaxCoin / time;
                    }
                }

                //自領の生産加速
                foreach (var s in buildings.innerAreaBoostPassiveSkills[user].SelectMany(b => b.availablePassiveSkills).OfType<InnerAreaBoostTimeRateUpPassiveSkill>())
                {
                    // Each inner-area boost skill adds its rate on top of the base of 100.
                    innerAreaBoostTimeRate += s.GetRate();
                }
            }
            //if cs-dsk


            //SPAの稼ぐコインを得る
            //if cs-dsk
            if (Session.current.user.area.isSpaArea)
            {
                // Only buildings that have at least one sheet position count toward the spa coin.
                spaMaxCoin = buildings.Where(b => b.sheetPositions.Any()).Sum(b => b.GetSpaCoinValue());
            }
            //if cs-dsk

            currentPeople += user.area.addPeople;

            // The area snapshot includes addPeople but leaves out people in the user's other
            // areas, which are added on the next line.
            currentAreaPeople = currentPeople;

            currentPeople += Session.current.areas.Where(area => area.userId == user.id && area.def.id != user.areaId).Sum(area => area.people);

            this.currentPeople = currentPeople;
            this.peopleCapacity = peopleCapacity;

            //if cs-dsk
            if (maxCoinPerMinute > 0)
            {
                // This gives the time needed to reach the maximum coin at the combined rate. For
                // example, 100 coins every 10 minutes plus 60 every 30 minutes gives 160 coins at
                // 12 per minute, which is about 13.3 minutes.
                currentAreaIncreaseTime = TimeSpan.FromMinutes(currentAreaMaxCoin / maxCoinPerMinute);
            }

            //クライアント側の計算
            var map = BalanceDef.GetByValue((int)peopleCapacity);
            // The capacity picks two balance rows and a weight, and each of the three figures is
            // interpolated between those rows.
            var peopleCapacityBlend = Mathf.Lerp(map.balance1.population, map.balance2.population, map.weight);
            var businessBlend = Mathf.Lerp(map.balance1.business, map.balance2.business, map.weight);
            var environmentBlend = Mathf.Lerp(map.balance1.environment, map.balance2.environment, map.weight);
            // Each part of the balance is the actual value divided by its blended reference value.
            balance = new BalanceValue(
                currentPeople / peopleCapacityBlend,
                buildings.CalculateBusiness(user) / businessBlend,
                buildings.CalculateEnvironment(user) / environmentBlend
                );
            //if cs-dsk
        }

        /// <summary>
        /// This overwrites the three totals directly, with no building calculation. The coin
        /// figures and the balance are left as they were.
        /// </summary>
        public void Set(long currentPeople, long currentAreaPeople, long peopleCapacity)
        {
            this.currentPeople = currentPeople;
            this.currentAreaPeople = currentAreaPeople;
            this.peopleCapacity = peopleCapacity;
        }
    }

    /// <summary>
    /// Maps a serialized "mobId" reference and "count" to read-only properties.
    /// </summary>
    public class PopulationLevelMobModel
    {
        [SerializableField("mobId")]
        private Def<MobDef>.Ref m_mob;
        [SerializableField("count")]
        private XorInt m_count;

        public MobDef mob { get { return m_mob.Value; } }
        public int count { get { return m_count; } }
    }
}
