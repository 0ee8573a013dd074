/*
 * Wraps one mission reward for display, passing name, icon and amount straight through to the
 * Reward. The amount is computed for whichever user GridFacade reports as current at the moment of
 * reading, not for a user held by this view model.
 */
namespace President.ViewModels {
    using System;
    using Models;
    
    
    public class MissionRewardViewModel : ViewModel {
        public System.Action OnSelect = () => { };
                public MissionRewardViewModel(Reward model) {
                    this.m_reward = model;
                }
        
        private Reward m_reward;
        
        public Reward reward {
            get {
                return this.m_reward;
            }
        }
        
        public string name {
            get {
                return this.m_reward.GetRewardName();
            }
        }
        
        public SpriteRepresentation icon {
            get {
                return this.m_reward.GetIcon();
            }
        }
        
        public int amount {
            get {
                return this.m_reward.GetAmount(President.Grid.GridFacade.Instance.currentUser);
            }
        }
    }
}
