/*
 * Happening collection that keeps three extra lookups in step through the base add and remove
 * hooks: building happenings by building hash, all others as move happenings by happening id, and
 * every happening by happening id. Non-building additions and removals are announced through
 * OnMonsterEvent, including those replayed when the collection is loaded.
 */
using System.Collections.Generic;

namespace President.Models
{
    public class Happenings : CollectionManager<HappeningModel>
    {
        public enum MonsterEventType {
            CREATE,
            DELETE,
        }

        public class MonsterEvent
        {
            public MonsterEventType type;
            public MoveHappeningModel model;
            public MonsterEvent(MonsterEventType sType, MoveHappeningModel sModel)
            {
                type = sType;
                model = sModel;
            }
        }

        /// <summary>
        /// Starts as an empty delegate, so Invoke works before anyone subscribes.
        /// </summary>
        public System.Action<MonsterEvent> OnMonsterEvent = (MonsterEvent x) => { };

        private Dictionary<string, BuildingHappeningModel> m_buildingHappenings = new Dictionary<string, BuildingHappeningModel>();
        private Dictionary<int, MoveHappeningModel> m_moveHappenings = new Dictionary<int, MoveHappeningModel>();
        private Dictionary<int, HappeningModel> m_userIdHappenings = new Dictionary<int, HappeningModel>();

        public Dictionary<string, BuildingHappeningModel> buildingHappenings
        {
            get
            {
                return m_buildingHappenings;
            }
        }
        public Dictionary<int, MoveHappeningModel> moveHappenings
        {
            get
            {
                return m_moveHappenings;
            }
        }
        public Dictionary<int, HappeningModel> userIdHappenings
        {
            get
            {
                return m_userIdHappenings;
            }
        }

        protected override void OnAddElement(HappeningModel element)
        {
            if(element is BuildingHappeningModel)
            {
                var eleBild = element as BuildingHappeningModel;
                // Dictionary.Add throws on a key already present, so two happenings for one
                // building, or two with the same happening id, cannot both be added.
                m_buildingHappenings.Add(eleBild.buildingHash, eleBild);
            }
            else
            {
                // Any element that is not a building happening lands here; the as cast yields null
                // for other types.
                m_moveHappenings.Add(element.userHappeningId, element as MoveHappeningModel);
                OnMonsterEvent.Invoke(new MonsterEvent(MonsterEventType.CREATE, element as MoveHappeningModel));
            }
            m_userIdHappenings.Add(element.userHappeningId, element);
        }

        /// <summary>
        /// Mirrors OnAddElement; Remove on an absent key does nothing, and DELETE fires for each
        /// non-building removal.
        /// </summary>
        protected override void OnRemoveElement(HappeningModel element)
        {
            if (element is BuildingHappeningModel)
            {
                m_buildingHappenings.Remove((element as BuildingHappeningModel).buildingHash);
            }
            else
            {
                m_moveHappenings.Remove(element.userHappeningId);
                OnMonsterEvent.Invoke(new MonsterEvent(MonsterEventType.DELETE, element as MoveHappeningModel));
            }
            m_userIdHappenings.Remove(element.userHappeningId);
        }

        /// <summary>
        /// Returns null when the building has no happening.
        /// </summary>
        public BuildingHappeningModel GetByBuildingModel(BuildingModel building)
        {
            BuildingHappeningModel model;
            m_buildingHappenings.TryGetValue(building.hash, out model);
            return model;
        }
    }
}
