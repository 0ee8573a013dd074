/*
 * Snapshots a building's hash, definition id, level, position and rotation flag into fields named
 * for the layout payload. The constructor copies them once, so later changes to the building do
 * not show up in this model.
 */
namespace President.Models
{
    /// <summary>
    /// One building of the city as a layout update sends it to the server.
    /// </summary>
    public class LayoutBuildingModel
    {
        [SerializableField("hash")]
        protected string m_hash;

        [SerializableField("buildingId")]
        protected XorInt m_buildingId;

        [SerializableField("level")]
        protected XorInt m_level;

        [SerializableField("x")]
        protected XorInt m_x;

        [SerializableField("y")]
        protected XorInt m_y;

        /// <summary>
        /// A bool, so only two orientation states are recorded.
        /// </summary>
        [SerializableField("rotation")]
        protected bool m_rotation;

        public LayoutBuildingModel()
        {
        }

        public LayoutBuildingModel(BuildingModel building)
        {
            m_hash = building.hash;
            m_buildingId = building.def.id;
            m_level = building.level;
            m_x = building.x;
            m_y = building.y;
            m_rotation = building.rotation;
        }
    }
}
