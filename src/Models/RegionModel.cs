/*
 * Deserialized region information, with a region name, a service-end flag and an array of
 * ApiRegionModel entries that each pair an api value with a region.
 */
namespace President.Models
{
    public class RegionModel
    {
        [SerializableField("region")]
        protected string m_region;
        /// <summary>
        /// A public field rather than a wrapped property, so callers read and replace the array
        /// directly.
        /// </summary>
        [SerializableField("apis")]
        public ApiRegionModel[] apiRegions;
        [SerializableField("serviceEnd")]
        [Optional]
        protected bool m_serviceEnd;

        public RegionModel()
        {
        }

        public string region
        {
            get { return m_region; }
        }

        public bool serviceEnd
        {
            get { return m_serviceEnd; }
        }
    }

    public class ApiRegionModel
    {
        [SerializableField("api")]
        protected string m_api;
        [SerializableField("region")]
        protected string m_region;

        public ApiRegionModel()
        {
        }

        public string api
        {
            get { return m_api; }
        }

        public string region
        {
            get { return m_region; }
        }
    }
}
