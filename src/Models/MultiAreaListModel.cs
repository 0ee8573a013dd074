/*
 * Holds the list of multi-area rooms read from the "multiAreas" field and exposes it read-only
 * through areas.
 */
using System.Collections.Generic;
using LitJson;

namespace President.Models
{
    public class MultiAreaListModel
    {
        [SerializableField("multiAreas")]
        private List<MultiAreaModel> m_areas;

        public MultiAreaListModel()
        {

        }

        public List<MultiAreaModel> areas
        {
            get { return m_areas; }
        }
    }
}
