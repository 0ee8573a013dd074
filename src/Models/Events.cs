/*
 * Holds the event list sent by the server and answers which events are running now, filtered by
 * client version compatibility and time window. Completing, promoting or selling a stored building
 * checks the running events for building triggers and, on any match, starts a coroutine that waits
 * for pending actions and then refetches each matching event, merging the results back through
 * UpdateEvent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using President.Models.Apis;

namespace President.Models
{
    public class Events : IObjSerializable, IObjDeserializable
    {
        private List<EventModel> m_events = new List<EventModel>();

        public Events()
        {
        }

        #region IObjSerializer member

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            return ObjSerializer.Serialize(m_events, ctx);
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            m_events = ObjSerializer.Deserialize<List<EventModel>>(o, ctx);
        }
        #endregion

        #region public methods
        public IEnumerable<EventModel> GetCurrentEvents()
        {
            var now = TimeProvider.time;
            // Both window ends are inclusive, and ToList makes a snapshot, so later changes to
            // m_events do not alter the returned list.
            return m_events.Where(e => VersionContext.IsCompatibleWith(e.compatibleVersion))
                           .Where(e => e.startAt <= now && now <= e.endAt)
                           .ToList();
        }

        /// <summary>
        /// Only the first event with a matching id is reset in place before returning; an unknown
        /// id is appended as a new entry.
        /// </summary>
        public void UpdateEvent(EventModel model)
        {
            foreach (var e in m_events.Where(t => t.id == model.id))
            {
                e.Reset(model);
                return;
            }
            m_events.Add(model);
        }

        /// <summary>
        /// Matches triggers against the building's default parameters, as StorageBuildingSell does;
        /// PromoteBuilding matches the given parameter instead.
        /// </summary>
        public void CompleteBuilding(Defs.BuildingDef def)
        {
            var events = GetCurrentEvents().OfType<IHasEventTriggerBuilding>()
                            .Where(e => e.isTrigger(def.defaultParam)).ToList();
            if (events.Any())
            {
                var main = President.App.Main.Instance;
                main.StartCoroutine(RequestEventModel(events));
            }
        }

        public void PromoteBuilding(Defs.BuildingParameterDef param)
        {
            var events = GetCurrentEvents().OfType<IHasEventTriggerBuilding>()
                            .Where(e => e.isTrigger(param)).ToList();
            if (events.Any())
            {
                var main = President.App.Main.Instance;
                main.StartCoroutine(RequestEventModel(events));
            }
        }

        public void StorageBuildingSell(Defs.BuildingDef def)
        {
            var events = GetCurrentEvents().OfType<IHasEventTriggerBuilding>()
                            .Where(e => e.isTrigger(def.defaultParam)).ToList();
            if (events.Any())
            {
                var main = President.App.Main.Instance;
                main.StartCoroutine(RequestEventModel(events));
            }
        }

        private System.Collections.IEnumerator RequestEventModel(IEnumerable<IHasEventTriggerBuilding> events)
        {
            // Takes the first building with the restaurant register passive skill, if any, and
            // emits RESTAURANT_COLLECT on it before any refetch.
            var user = Session.current.user;
            var register = user.buildings
                               .passiveSkillTypes[user]
                               .Get(PassiveSkillType.RESTAURANT_REGISTER)
                               .FirstOrDefault();
            if (register != null)
            {
                //二重発行防止
                register.Emit(BuildingModel.EventType.RESTAURANT_COLLECT, null);
            }

            // Yields one frame at a time until ActionSender is idle, so the event requests are
            // sent only after pending actions.
            while (ActionSender.Instance.isWorking)
            {
                yield return 0;
            }

            // Every element came from GetCurrentEvents, so the cast to EventModel holds; the
            // SubClass attribute's label supplies the type string for the request.
            foreach (EventModel ee in events.Cast<EventModel>())
            {
                var sup = ee.GetType().GetAttribute<SubClassAttribute>();
                var type = sup.label.ToString();
                HttpManager.I.GetEventModel(ee.id, type, (e) =>
                {
                    UpdateEvent(e);
                });
            }
        }
        #endregion
    }
}
