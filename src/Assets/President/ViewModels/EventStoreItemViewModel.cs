/*
 * Presents an event store entry as a building store item. It keeps the event store model for the
 * announcement and title images and treats the model's first store item as the event item. When a
 * building item cannot be placed in the user's area, it reports locked with the area-lock message.
 * Otherwise the event item's quantity decides the lock and its open condition text is shown.
 */
using System.Linq;
using President;
using President.Models;
using President.Models.Defs;
using President.ViewModels;
using UnityEngine;

namespace Assets.President.ViewModels
{
    public class EventStoreItemViewModel : BuildingStoreItemViewModel
    {
        private EventStoreModel m_model;
        private EventStoreItemModel m_eventItem;
        private IStoreItem m_Item;
        public Command OnSelectEventAnnouncement;

        public EventStoreItemViewModel(UserModel user, EventStoreModel model, IBuildingStoreItem item, Features features)
            : base(user, item, features)
        {
            m_model = model;
            // First() throws when storeItems is empty, so the model must carry at least one item.
            m_eventItem = model.storeItems.First();
            m_Item = item;
        }

        public SpriteRepresentation announcementImage { get { return m_model.announcementImage; } }

        public SpriteRepresentation titleImage { get { return m_model.titleImage; } }

        public override bool locked
        {
            get
            {
                // Only building definitions are checked against the user's area; other item kinds
                // go straight to the quantity check.
                var item = m_Item as StoreBuildingDef;
                if (item != null && !Session.current.user.area.Takable(item.building.defaultParam))
                {
                    return true;
                }

                // 数が０は購入不可
                return m_eventItem.quantity == 0;
            }
        }

        public override string unlockCondition
        {
            get
            {
                var item = m_Item as StoreBuildingDef;
                if (item != null && !Session.current.user.area.Takable(item.building.defaultParam))
                {
                    return GameString.GetString(Message.Common_msg.BUILD_AREA_LOCK);
                }
                else
                {
                    return m_eventItem.openConditionText;
                }
            }
        }
    }
}
