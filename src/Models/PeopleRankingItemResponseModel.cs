/*
 * One entry of a people ranking, filled from the response fields named in the attributes; numbers
 * sit in XorInt/XorLong wrappers and are unwrapped by the read-only properties.
 */
namespace President.Models {
	public class PeopleRankingItemResponseModel {

		[SerializableField("rank")]
		protected XorInt m_rank;

		[SerializableField("region")]
		protected string m_region;

		[SerializableField("userId")]
		protected XorInt m_userId;

		[SerializableField("name")]
		protected string m_name;

		[SerializableField("levelId")]
		protected XorInt m_levelId;

		[SerializableField("ratingId")]
		protected XorInt m_ratingId;

		/// <summary>
		/// Stored as a long, unlike the other numeric fields, so people counts may go beyond the
		/// int range.
		/// </summary>
		[SerializableField("people")]
		protected XorLong m_people;

		public int rank {
			get { return m_rank.value; }
		}

		public string region {
			get { return m_region; }
		}

		public int userId {
			get { return m_userId.value; }
		}

		public string name {
			get { return m_name; }
		}

		public int levelId {
			get { return (int)m_levelId; }
		}

		public int ratingId {
			get { return (int)m_ratingId; }
		}

		public long people {
			get { return (long)m_people; }
		}
	}
}
