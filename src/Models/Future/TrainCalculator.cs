/*
 * Estimates how many full train circuits fit in a fixed time span and applies that many boosts to
 * each eligible station on a depot's line. The constructor fixes the span once. For every depot of
 * the user's railway-depot passive skill, Forwarding builds a greedy tour length with
 * GetTotalLength, turns it into circuit time with stops, and floors span over circuit time. The
 * enumerator yields once per skipped depot and once per boosted station.
 */
#define ERROR_LOG_ENABLED

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Grid;

namespace President.Models.Future
{
    public class TrainCalculator
    {
        private TimeSpan m_span;

        public TrainCalculator(DateTime from, DateTime to)
        {
            m_span = to - from;
        }

        private static Logger s_logger = new Logger("train");

        /// <summary>
        /// Greedy nearest-neighbour tour: from the current stop, pick the remaining station with
        /// the shortest rail path, add that path length, and repeat, then add the path back to
        /// start.
        /// </summary>
        private int GetTotalLength(BuildingModel start, IEnumerable<BuildingModel> stations)
        {
            try
            {
                var totalLength = 0;
                var previous = start;
                var remains = stations.ToList();
                while (remains.Count > 0)
                {
                    var nextLength = int.MaxValue;
                    BuildingModel next = null;
                    foreach (var station in remains)
                    {
                        List<BuildingModel> route;
                        if (!previous.parent.rails.TryGetPath(previous, station, out route)) continue;
                        // Equal lengths do not skip, so on a tie the later station in the list
                        // wins.
                        if (nextLength < route.Count) continue;
                        nextLength = route.Count;
                        next = station;
                    }

                    // No remaining station is reachable, so those left are dropped from the total.
                    if (next == null) break;
                    totalLength += nextLength;
                    remains.Remove(next);
                    previous = next;
                }

                List<BuildingModel> finalRoute;
                if (previous.parent.rails.TryGetPath(previous, start, out finalRoute))
                {
                    totalLength += finalRoute.Count;
                }

                return totalLength;
            }
            catch (Exception)
            {
                s_logger.Error("train calculator throw exeption");
                // Zero makes Forwarding skip this depot.
                return 0;
            }
        }

        public IEnumerator Forwarding(Session session)
        {
            var user = session.user;
            foreach (var depot in session.user.buildings.passiveSkillTypes[user].Get(PassiveSkillType.RAILWAY_DEPOT))
            {
                var stations = depot.connectedStations
                    .Where(c => c.isStoppableStation)
                    .Where(c => c != depot)
                    .ToList();

                var totalLength = GetTotalLength(depot, stations);
                if (totalLength <= 0)
                {
                    yield return 0;
                    continue;
                }

                int speed = depot.station.train.speed;
                float lengthDuration = totalLength * TrainMovement.Length / speed * 2f;
                float stopDuration = stations.Count * TrainStopStationState.StopDuration;
                // For example, a 3600-second span with 100 seconds of travel and 20 of stops gives
                // 30 circuits.
                double stopCount = m_span.TotalSeconds / (lengthDuration + stopDuration);
                // Max clamps a negative span to zero circuits.
                int count = (int)Math.Floor(Math.Max(0, stopCount));

                if (count <= 0)
                {
                    yield return 0;
                    continue;
                }

                // Unlike the tour list, this query does not exclude the depot itself.
                var targets = depot.connectedStations
                    .Where(c => c.isStoppableStation)
                    .Where(c => c.IsBoostableFromTrain())
                    .Where(c => depot.station.train.GetCapacity(c) > 0);
                foreach (var station in targets)
                {
                    FasterFromTrainActionExtensions.FasterFromTrain(user, station, depot.station.train, count);

                    yield return 0;
                }
            }
        }
    }
}
