/*
 * Schedules PvP storage updates for the user based on reserved buildings and keeps the last update
 * time in PlayerPrefs across runs. Setup loads that time and lets the user move reserved buildings
 * already displayed by then. Take updates storage, resets the pending time and saves.
 */
using UnityEngine;
using System;

namespace President.Models.Future
{
    public class MultiStorageCalculator: ProxyableCalculator<UserModel>
    {
        private static readonly string LAST_UPDATE_KEY = "rumble_us_time";
        /// <summary>
        /// Between takes m_next only moves earlier; Take resets it to MaxValue.
        /// </summary>
        protected DateTime m_next = DateTime.MaxValue;
        protected DateTime m_last = DateTime.MinValue;

        public override void Setup(UserModel user)
        {
            base.Setup(user);
            Load();
        }

        protected override void Take(UserModel context)
        {
            if (context != null)
            {
                context.UpdateStorageInPvP();
                m_next = DateTime.MaxValue;
                m_last = TimeProvider.time;
                Save();
            }
        }

        protected override Event GetNextEvent()
        {
            DateTime minTime = DateTime.MaxValue;
            if (m_user.reservedBuildings == null)
            {
                return Never;
            }
            foreach (var item in m_user.reservedBuildings)
            {
                // A displayable building shown since the last update that is due within a second
                // makes the update due one second from now, which ends the scan.
                if (item.displayable && m_last < item.displayedAt)
                {
                    if( item.displayedAt < TimeProvider.time.AddSeconds(1) )
                    {
                        minTime = TimeProvider.time.AddSeconds(1);
                        break;
                    }
                }
                // Otherwise the earliest display time among buildings not yet displayable is kept.
                if (!item.displayable && minTime > item.displayedAt)
                {
                    minTime = item.displayedAt;
                }
            }

            if(minTime < m_next)
            {
                m_next = minTime;
            }

            // When nothing is pending, the event time remains DateTime.MaxValue.
            return new Event(m_next, m_user);
        }

        private void Save()
        {
            PlayerPrefs.SetString(LAST_UPDATE_KEY, m_last.Ticks.ToString());
        }
        private void Load()
        {
            string str = PlayerPrefs.GetString(LAST_UPDATE_KEY, "0");
            long key;
            // The default "0" parses to tick zero, which equals MinValue, the same fallback used
            // for unparsable text.
            if (long.TryParse(str, out key))
            {
                m_last = new DateTime(key);
            }
            else
            {
                m_last = DateTime.MinValue;
            }
            m_user.MoveAlreadyDisplayedReservedBuildings(m_last);
        }
        public static void Clear()
        {
            PlayerPrefs.DeleteKey(LAST_UPDATE_KEY);
        }
    }
}
