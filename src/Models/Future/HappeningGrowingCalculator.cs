/*
 * Schedules happening growth: among all buildings with happenings, the one whose GetGrowAt is
 * earliest is grown through the session's buildings at that time.
 */
namespace President.Models.Future
{
    public class HappeningGrowingCalculator : Takable<BuildingModel>
    {
        private Session m_session;

        public HappeningGrowingCalculator(Session session)
        {
            m_session = session;
        }

        protected override Event GetNextEvent()
        {
            BuildingModel building = m_session.buildings.happeningBuildings.GetAll().MinOrDefault(x => x.happening.GetGrowAt());

            // Null means no building currently carries a happening, so Never is returned.
            if( building != null)
            {
                return new Event(building.happening.GetGrowAt(), building);
            }

            return Never;
        }

        protected override void Take(BuildingModel model)
        {
            m_session.buildings.GrowHappening(model);
        }
    }
}
