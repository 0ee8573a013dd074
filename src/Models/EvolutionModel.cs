/*
 * Holds one evolution rule read from serialized fields: source item, count, resulting item, coin
 * cost, success probability and minimum AC value after evolving, each stored as XorInt or XorLong
 * and exposed as a read-only property cast back to int or long.
 */
namespace President.Models
{
	public class EvolutionModel
	{
		[SerializableField("itemId")]
		protected XorInt m_itemId;
		
		[SerializableField("count")]
		protected XorInt m_count;
		
		[SerializableField("evolutionItemId")]
		protected XorInt m_evolutionItemId;

		[SerializableField("needCoin")]
		protected XorLong m_needCoin;

		[SerializableField("probability")]
		protected XorInt m_probability;	//進化成功確率
		
		[SerializableField("minAcv")]
		protected XorInt m_minAcv;	//進化後の最小AC値

        public EvolutionModel()
        {

        }

		public int itemId { get { return (int)m_itemId; } }
		public int count { get { return (int)m_count; } }
		public int evolutionItemId { get { return (int)m_evolutionItemId; } }
		public long needCoin { get { return (long)m_needCoin; } }
		public int probability { get { return (int)m_probability; } }
		public int minAcv { get { return (int)m_minAcv; } }

		/// <summary>
		/// 進化先がある場合はtrue
		/// </summary>
		/// <returns>true:進化できる / false:進化できない</returns>
		public bool isCanEvolution ()
		{
			// Any evolutionItemId of zero or below means no target, so 0 gives false.
			return evolutionItemId > 0;
		}
    }
}
