/*
 * Keeps a registry of every registered MobTrain with one shared visibility flag. Add applies the
 * flag to each new train, ShowTrains updates it for all of them, and GetClosedPath collects the
 * paths of every train except the one with the excluded movement.
 */
using President.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Grid.BuildingHandlers
{
    public class Trains : Singleton<Trains>
    {
        List<MobTrain> m_trains = new List<MobTrain>();

        /// <summary>
        /// Starts true, so trains are visible until ShowTrains(false) is called.
        /// </summary>
        bool m_show = true;

        public void Add(MobTrain train)
        {
            m_trains.Add(train);
            train.gameObject.SetActive(m_show);
        }

        public void Remove(MobTrain train)
        {
            m_trains.Remove(train);
        }

        public IEnumerable<IMobPath> GetClosedPath(TrainMovement exclude = null)
        {
            // Passing a train's own movement leaves its paths out, so only the other trains' paths
            // are returned.
            return m_trains.Where(t => t.movement != exclude)
                .SelectMany(train => train.GetAllPath());
        }

        public void ShowTrains(bool show)
        {
            m_show = show;

            foreach (var train in m_trains)
            {
                train.gameObject.SetActive(m_show);
            }
        }
    }
}
