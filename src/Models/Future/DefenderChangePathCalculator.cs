/*
 * Periodically re-paths unlocked attackers that have a valid target, are pursuing another attacker
 * and are not yet ready to attack. GetNextEvent finds the one whose path is stalest and schedules
 * it half a second after its last path time. Take then refreshes every such attacker whose path is
 * no newer than that one.
 */
using System;
using System.Linq;

namespace President.Models.Future {
    public class DefenderChangePathCalculator : ProxyableCalculator<AttackerModel> {
        int lastGetEventFrame = -1;

        Event cachedEvent = null;

        protected override void Take(AttackerModel attacker) {
            var attackers = Session.current.attackers;

            var result = Session.current.attackers
                .Unlocked()
                .Where(x => x.HasValidTarget(Session.current) &&
                    x.GetTargetAttacker(attackers) != null &&
                    !x.IsReadyForAttack(Session.current) &&
                    x.lastPathAt <= attacker.lastPathAt
                );

            // Stamping lastPathAt with the current time moves these attackers out of the next
            // minimum search.
            foreach(var r in result) {
                r.lastPathAt = TimeProvider.time;
                r.Emit(AttackerModel.EventType.CHANGE_TARGET_DEFENDER);
            }

            cachedEvent = null;
        }

        protected override Event GetNextEvent() {
            // The result is cached per rendered frame; Take clears the cache so the next call
            // recomputes after paths change.
            if(lastGetEventFrame == UnityEngine.Time.frameCount && cachedEvent != null) {
                return cachedEvent;
            }
            lastGetEventFrame = UnityEngine.Time.frameCount;
            cachedEvent = null;

            var attackers = Session.current.attackers;

            var result = Session.current.attackers
                .Unlocked()
                .Where(x => x.HasValidTarget(Session.current))
                .Where(x => x.GetTargetAttacker(attackers) != null)
                .Where(x => !x.IsReadyForAttack(Session.current));

            var attacker = result.MinOrDefault(x => x.lastPathAt);

            cachedEvent = (attacker != null) ? new Event(attacker.lastPathAt + TimeSpan.FromSeconds(0.5), attacker) : Never;

            return cachedEvent;
        }
    }
}
