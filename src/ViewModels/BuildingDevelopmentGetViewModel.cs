/*
 * Holds a building parameter definition for a panel that shows its building's icon through
 * get_image; OnRequestClose starts as an empty command.
 */
using Message;
using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
    public class BuildingDevelopmentGetViewModel : ViewModel
    {
        protected BuildingParameterDef m_building;

        public Command OnRequestClose = () => { };

        public BuildingDevelopmentGetViewModel(BuildingParameterDef building)
        {
            m_building = building;
        }

        public SpriteRepresentation get_image
        {
            get
            {
                return m_building.building.icon;
            }
        }
    }
}
