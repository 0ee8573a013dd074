/*
 * Holds one deck slot that refers either to a placed building or to a building parameter
 * definition; each constructor sets one reference and leaves the other unassigned, and the
 * parameterless constructor sets neither.
 */
using President.Models.Defs;
namespace President.Models
{
    public class DeckEntry
    {
        CollectionManager<BuildingModel>.Ref m_building;
        Def<BuildingParameterDef>.Ref m_param;

        public DeckEntry ()
        {
        }

        public DeckEntry (CollectionManager<BuildingModel>.Ref building)
        {
            m_building = building;
        }

        public DeckEntry (Def<BuildingParameterDef>.Ref param)
        {
            m_param = param;
        }

        public CollectionManager<BuildingModel>.Ref building
        {
            get{
                return m_building;
            }
        }

        public Def<BuildingParameterDef>.Ref param
        {
            get{
                return m_param;
            }
        }

    }
}
