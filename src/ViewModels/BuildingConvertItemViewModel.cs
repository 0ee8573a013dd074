/*
 * Shows one reward of a building conversion: its icon and name, and a count equal to the reward's
 * per-conversion amount for the user times the conversion count, e.g. 5 × 3 gives 15.
 */
using Message;
using President.Models;

namespace President.ViewModels
{
    public class BuildingConvertItemViewModel : ViewModel
    {
        private Reward m_model;
        private UserModel m_user;
        private int m_convertCount;

        public BuildingConvertItemViewModel(Reward item, int convertCount, UserModel user)
        {
            m_model = item;
            m_convertCount = convertCount;
            m_user = user;
        }

        public SpriteRepresentation icon
        {
            get { return m_model.GetIcon(); }
        }

        public int count
        {
            get { return m_model.GetAmount(m_user) * m_convertCount; }
        }

        public string name
        {
            get { return m_model.GetRewardName(); }
        }
    }
}
