using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// 倉庫
    /// The buildings a user keeps in storage, one entry per building parameter with a count, up
    /// to capacity. Units taken out temporarily (RemoveTemporary) are not counted until Restore
    /// gives them back.
    /// </summary>
    public class StorageBuildings : IEnumerable<StorageBuildingModel>, IObjSerializable, IObjDeserializable
    {
        public enum EventType
        {
            ADD,
            REMOVE,
            UPDATE,
        }

        public class Event
        {
            public Event(EventType type, StorageBuildingModel model)
            {
                this.type = type;
                this.model = model;
            }

            public EventType type { get; private set; }
            public StorageBuildingModel model { get; private set; }
        }

        /// <summary>
        /// A no-op default subscriber means raising the event never needs a null check.
        /// </summary>
        public event Action<Event> OnEvent = (Event x) => { };

        List<StorageBuildingModel> m_buildings = new List<StorageBuildingModel>();

        /// <summary>
        /// Units taken out by RemoveTemporary, per building parameter id.
        /// </summary>
        Dictionary<int, int> m_temporaries = new Dictionary<int, int>();

        StorageCostCalculator m_cost = new StorageCostCalculator();

        int m_capacity = int.MaxValue;

        public StorageBuildings()
        {
        }

        public int capacity
        {
            get { return m_capacity; }
        }

        /// <summary>
        /// The zone cost of the stored buildings, per building group.
        /// </summary>
        public StorageCostCalculator cost
        {
            get { return m_cost; }
        }

        public void SetCapacity(int cap)
        {
            m_capacity = cap;
            OnEvent(new Event(EventType.UPDATE, null));
        }

        /// <summary>
        /// The number of stored units of every kind.
        /// </summary>
        public int GetCount()
        {
            return CountAll(m_buildings.Select(x => x.def).Distinct());
        }

        /// <summary>
        /// Stored units of this building parameter.
        /// </summary>
        public int Count(BuildingParameterDef param)
        {
            var model = Get(param);
            var count = model == null ? 0 : (int)model.count;
            return Math.Max(0, count - GetTemporary(param));
        }

        /// <summary>
        /// Stored units of this building at any level.
        /// </summary>
        public int Count(BuildingDef building)
        {
            return CountAll(m_buildings.Where(x => x.def.building.id == building.id).Select(x => x.def).Distinct());
        }

        int CountAll(IEnumerable<BuildingParameterDef> parameters)
        {
            var count = 0;
            foreach (var param in parameters)
            {
                count += Count(param);
            }
            return count;
        }

        public bool Addable(int count)
        {
            return GetCount() + count <= capacity;
        }

        public bool Addable(BuildingParameterDef param, int count)
        {
            return Addable(count);
        }

        /// <summary>
        /// No capacity check is made here; callers check Addable first where the limit applies.
        /// A new arrival (a reward, a gacha draw) has its time stamped and is marked new for the
        /// storage button; putting back what was taken out is not new.
        /// </summary>
        public void Add(BuildingParameterDef param, int count = 1, bool isNew = false, bool notify = true)
        {
            if (count <= 0)
            {
                return;
            }
            var model = Get(param);
            var type = EventType.UPDATE;
            if (model == null || isNew)
            {
                var added = new StorageBuildingModel(param, count + (model == null ? 0 : (int)model.count));
                if (model != null)
                {
                    m_buildings.Remove(model);
                }
                m_buildings.Add(added);
                model = added;
                type = EventType.ADD;
            }
            else
            {
                model.count = model.count + count;
            }
            m_cost.Change(param.building, count);
            if (isNew)
            {
                MarkNewArrival(param);
            }
            if (notify)
            {
                OnEvent(new Event(type, model));
            }
        }

        /// <summary>
        /// Counts the building among the new arrivals the storage button shows, until the player
        /// opens the storage.
        /// </summary>
        static void MarkNewArrival(BuildingParameterDef param)
        {
            if (!SingletonBehaviour<App.Main>.hasInstance)
            {
                return;
            }
            var prefs = SingletonBehaviour<App.Main>.Instance.playerPrefsModel;
            if (prefs != null && prefs.newStorageItems != null)
            {
                prefs.newStorageItems.Add(param);
                prefs.isDirty = true;
            }
        }

        /// <summary>
        /// Removes at most what is stored; an entry that reaches zero leaves the list.
        /// </summary>
        public void Remove(BuildingParameterDef param, int count)
        {
            var model = Get(param);
            if (model == null || count <= 0)
            {
                return;
            }
            var removed = Math.Min(count, (int)model.count);
            model.count = model.count - removed;
            if (model.count <= 0)
            {
                m_buildings.Remove(model);
            }
            m_cost.Change(param.building, -removed);
            OnEvent(new Event(EventType.REMOVE, model));
        }

        /// <summary>
        /// Holds count units out of storage while an action waits for its result; Restore gives
        /// them back. A Remove in between takes the units for good.
        /// </summary>
        public void RemoveTemporary(BuildingParameterDef param, int count)
        {
            m_temporaries[param.id] = GetTemporary(param) + count;
            OnEvent(new Event(EventType.UPDATE, Get(param)));
        }

        public void Restore(BuildingParameterDef param, int count)
        {
            var left = GetTemporary(param) - count;
            if (left > 0)
            {
                m_temporaries[param.id] = left;
            }
            else
            {
                m_temporaries.Remove(param.id);
            }
            OnEvent(new Event(EventType.UPDATE, Get(param)));
        }

        public void Clear()
        {
            foreach (var model in m_buildings)
            {
                m_cost.Change(model.def.building, -(int)model.count);
            }
            m_buildings.Clear();
            m_temporaries.Clear();
            OnEvent(new Event(EventType.UPDATE, null));
        }

        StorageBuildingModel Get(BuildingParameterDef param)
        {
            return m_buildings.FirstOrDefault(x => x.def.id == param.id);
        }

        int GetTemporary(BuildingParameterDef param)
        {
            int count;
            return m_temporaries.TryGetValue(param.id, out count) ? count : 0;
        }

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            return ObjSerializer.Serialize(m_buildings, ctx);
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            m_buildings = ObjSerializer.Deserialize<List<StorageBuildingModel>>(o, ctx) ?? new List<StorageBuildingModel>();
            m_cost = new StorageCostCalculator();
            foreach (var model in m_buildings)
            {
                m_cost.Change(model.def.building, model.count);
            }
        }

        public IEnumerator<StorageBuildingModel> GetEnumerator()
        {
            return m_buildings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
