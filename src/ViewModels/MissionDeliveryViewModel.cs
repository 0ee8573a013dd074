/*
 * Presents one item that a mission asks the player to deliver: its icon, its localized texts,
 * whether the user can pay for it now, and whether the mission already records it as delivered.
 * All values are read live from the mission, delivery item and user given to the constructor.
 * OnDelivery does nothing until the view assigns a handler.
 */
namespace President.ViewModels {
    using System;
    using Models;
    using Models.Defs;
    using Grid;
    
    
    public class MissionDeliveryViewModel : ViewModel {
        public Command OnDelivery = () => { };
                public MissionDeliveryViewModel(MissionModel mission, DeliveryItemModel item, UserModel user) {
                    this.m_mission = mission;
                    this.m_delivery = item;
                    this.m_user = user;
                }
        
        private UserModel m_user;
        
        private MissionModel m_mission;
        
        private DeliveryItemModel m_delivery;
        
        public DeliveryItemModel delivery {
            get {
                return this.m_delivery;
            }
        }
        
        public SpriteRepresentation icon {
            get {
                return this.m_delivery.item.icon;
            }
        }
        
        public bool canDelivery {
            get {
                // UserModel.IsPayable decides for the whole delivery entry, and its result is cast
                // to bool.
                return ((bool)(m_user.IsPayable(this.m_delivery)));
            }
        }
        
        public bool achieved {
            get {
                return m_mission.IsDeliveriedItem(this.m_delivery);
            }
        }
        
        public String description {
            get {
                // Fills the localized template with the item name and the count the mission
                // requires.
                return string.Format(GameString.GetString(Message.Common_msg.MISSION_DELIVERY_DESCRIPTION), this.m_delivery.item.name, this.m_delivery.count);
            }
        }
        
        public String descriptionCount {
            get {
                ItemModel item = this.m_user.items.Get(this.m_delivery.item);
                // A user with no record of the item is shown as holding 0.
                int has = (item == null) ? 0 : item.count;

                String format = GameString.GetString(Message.Common_msg.MISSION_DELIVERY_USER_ITEM_COUNT);
                return string.Format(format, this.m_delivery.item.name, has);
            }
        }
    }
}
