/*
 * Holds one team's end-of-match results: its players, raw totals such as population, coins, flags,
 * area and head-office buyout, and the points earned for each. All values are filled by the
 * serializer into private fields and exposed read-only. totalPoint combines the five point fields.
 * CreateDummy builds a random instance for a given user without any server data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// Has no setters, so outside the serializer only CreateDummy, as a member of the class, can
    /// fill the fields.
    /// </summary>
    public class FinishTeamModel
    {
        /// <summary>
        /// The second attribute argument is a description of the key and is not the key itself.
        /// </summary>
        [SerializableField("players", "チームに参加しているプレイヤー")]
        List<FinishPlayerModel> m_players;

        [SerializableField("population", "人口")]
        long m_population;

        [SerializableField("coin", "取得コイン")]
        int m_coin;

        [SerializableField("flag", "フラッグ")]
        int m_flag;

        [SerializableField("buyUpHeadOffice", "本社買収")]
        bool m_buyUpHeadOffice;

        [SerializableField("area", "面積")]
        int m_area;

        [SerializableField("populationPoint", "人口ポイント")]
        int m_populationPoint;

        [SerializableField("coinPoint", "取得コインポイント")]
        int m_coinPoint;

        [SerializableField("flagPoint", "フラッグポイント")]
        int m_flagPoint;

        [SerializableField("buyUpHeadOfficePoint", "本社買収ポイント")]
        int m_buyUpHeadOfficePoint;

        [SerializableField("areaPoint", "面積ポイント")]
        int m_areaPoint;

        public FinishTeamModel()
        {
        }

        public List<FinishPlayerModel> players { get { return m_players; } }
        public long population { get { return m_population; } }
        public int coin { get { return m_coin; } }
        public int flag { get { return m_flag; } }
        public bool buyUpHeadOffice { get { return m_buyUpHeadOffice; } }
        public int area { get { return m_area; } }
        public int populationPoint { get { return m_populationPoint; } }
        public int coinPoint { get { return m_coinPoint; } }
        public int flagPoint { get { return m_flagPoint; } }
        public int buyUpHeadOfficePoint { get { return m_buyUpHeadOfficePoint; } }
        public int areaPoint { get { return m_areaPoint; } }

        /// <summary>
        /// Sums the five point fields and clamps negatives to zero, so the total is never below 0.
        /// </summary>
        public int totalPoint
        {
            get
            {
                // Example: 100 + 200 + 0 + 0 + (-500) gives -200, which the next line turns into
                // 0; 100 + 200 + 50 + 0 + 30 returns 380 as is.
                var value = populationPoint + coinPoint + flagPoint + buyUpHeadOfficePoint + areaPoint;
                return value >= 0 ? value : 0;
            }
        }

        /// <summary>
        /// Builds a team filled with random values for the given user, which needs no response to
        /// parse.
        /// </summary>
        public static FinishTeamModel CreateDummy(UserModel user)
        {
            var model = new FinishTeamModel();
            // Enumerable.Repeat yields the same FinishPlayerModel reference three times, so the
            // list holds one object in all three slots, and a change made through one entry shows
            // in all of them.
            model.m_players = new List<FinishPlayerModel>(Enumerable.Repeat(new FinishPlayerModel(user), 3));
            // The int overload of Random.Range excludes its upper bound, so this gives 0 to
            // 999999.
            model.m_population = UnityEngine.Random.Range(0, 1000000);
            model.m_coin = UnityEngine.Random.Range(0, 1000000);
            model.m_flag = UnityEngine.Random.Range(0, 10);
            // Range(0, 2) returns 0 or 1, so the flag is true for 0, about half of the time.
            model.m_buyUpHeadOffice = UnityEngine.Random.Range(0, 2) == 0;
            model.m_area = UnityEngine.Random.Range(0, 1000);
            model.m_populationPoint = UnityEngine.Random.Range(0, 10000);
            model.m_coinPoint = UnityEngine.Random.Range(0, 10000);
            model.m_flagPoint = UnityEngine.Random.Range(0, 10000);
            model.m_buyUpHeadOfficePoint = UnityEngine.Random.Range(0, 10000);
            // Every point field is drawn from 0 to 9999, so the totalPoint of a dummy team is
            // never clamped.
            model.m_areaPoint = UnityEngine.Random.Range(0, 10000);
            return model;
        }
    }
}
