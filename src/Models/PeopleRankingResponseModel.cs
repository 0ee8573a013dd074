/*
 * Top-level people ranking response with a rank, a people total, the ranked entries and an
 * optional translated file name.
 */
namespace President.Models {
    using System.Collections.Generic;

	public class PeopleRankingResponseModel {
		[SerializableField("fileName"), Optional]
		protected TranslateModel m_fileName;

		[SerializableField("rank")]
		protected XorInt m_rank;

		[SerializableField("people")]
		protected XorLong m_people;

		/// <summary>
		/// The getter returns this same list, so changes made through it change the model.
		/// </summary>
		[SerializableField("ranking")]
		protected List<PeopleRankingItemResponseModel> m_ranking;

		public string fileName {
			get { return (string)m_fileName; }
		}

		public int rank {
			get { return m_rank.value; }
		}

		public long people {
			get { return (long)m_people; }
		}

		public List<PeopleRankingItemResponseModel> ranking {
			get { return m_ranking; }
		}
	}
}
