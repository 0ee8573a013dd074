/*
 * Ranking-screen entry that pairs a rank and a point value, both held as XorInt, with a user
 * relationship. All three fields are optional when deserialized.
 */
namespace President.Models
{
	[Describe("ランキング画面でのデータ構造")]
	public class UserRankModel
	{
		[SerializableField("rank", "ランク"), Optional]
		protected XorInt m_rank;
		
		[Optional]
		[SerializableField("point", "DP")]
		protected XorInt m_point;
		
		[Optional]
		[SerializableField("user", "ユーザ")]
		protected UserRelationshipModel m_user;

		public UserRankModel() {
		}

		public UserRankModel(int rank, int point, UserRelationshipModel user)
		{
			m_user = user;
			// The int arguments are stored through XorInt's conversion from int, and the
			// properties convert back to int.
			m_point = point;
			m_rank = rank;
		}

		public int rank
		{
			get { return m_rank;  }
			set { m_rank = value; }
		}

		public int point
		{
			get { return m_point;  }
			set { m_point = value; }
		}

		public UserRelationshipModel user
		{
			get { return m_user;  }
			set { m_user = value; }
		}
	}
}
