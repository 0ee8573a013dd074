/*
 * Read-only holder for the deserialized "result" flag of a purchase response.
 */
namespace President.Models {
    public class InPeriodPurchaseResult {
        [SerializableField("result")]
        protected bool m_result;

        public bool result {
            get { return m_result; }
        }
    }
}
