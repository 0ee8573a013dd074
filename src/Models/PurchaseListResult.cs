/*
 * Unwraps a response whose result key holds a PurchaseListModel and exposes that model's shop list
 * directly as items.
 */
namespace President.Models
{
    using System.Collections.Generic;
    
    public class PurchaseListResult
    {
		[SerializableField("result")]
        protected PurchaseListModel m_model;

		public PurchaseListResult()
		{
		}

        public List<PurchaseModel> items
        {
            get
            {
                return m_model.items;
            }
        }
    }
}
