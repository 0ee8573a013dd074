/*
 * Pairs a building group id with a cost, both kept as XorInt, and lets the cost be raised in
 * place.
 */
namespace President.Models
{
	public class OtherAreaBuildingModel
	{
        [SerializableField("groupId")]
		protected XorInt m_groupId;
        [SerializableField("cost")]
		protected XorInt m_cost;

        public OtherAreaBuildingModel()
        {
        }

        public OtherAreaBuildingModel(int setGroupId, int setCost)
        {
            m_groupId = new XorInt(setGroupId);
            m_cost = new XorInt(setCost);
        }

		public int groupId
		{
			get{ return m_groupId; }
		}

		public int cost
		{
			get{ return m_cost; }
		}

        public void ExtendCost(int addCost)
        {
            // Builds a new XorInt from the current cost plus addCost, so a cost of 100 with
            // addCost 50 gives 150. A negative addCost lowers the cost.
            m_cost = new XorInt(cost + addCost);
        }
	}
}
