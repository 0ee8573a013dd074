/*
 * Wraps the fishing object read from a response under the "fishing" key, exposed read-only.
 */
namespace President.Models
{
    public class FishingResponseModel
    {
        [SerializableField("fishing")]
        protected FishingModel m_fishing;

        public FishingResponseModel()
        {

        }

        public FishingModel fishing { get { return m_fishing; } }
    }
}
