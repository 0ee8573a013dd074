/*
 * Wraps the Buildings value found under the "buildings" key and exposes it read-only.
 */
namespace President.Models
{
    public class UserShowModel
    {
        [SerializableField("buildings")]
        private Buildings m_buildings;

        public Buildings buildings
        {
            get { return m_buildings; }
        }
    }
}
