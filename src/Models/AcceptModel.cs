using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// The answer to accepting presents: how many were accepted, the player's notice count after
	/// it, and what changed (the player's coin, points and items; the stored buildings' totals).
	/// </summary>
	public class AcceptModel
	{
		[SerializableField("acceptNum")]
		protected int m_acceptNum;
		[SerializableField("notice")]
		protected int m_notice;
		[Optional]
		[SerializableField("user")]
		protected UserModel m_user;
		[Optional]
		[SerializableField("storages")]
		protected List<StorageBuildingModel> m_storages;

		public int accpetNum
		{
			get { return m_acceptNum; }
		}

		public int notice
		{
			get { return m_notice; }
		}

		public UserModel user
		{
			get { return m_user; }
		}

		public List<StorageBuildingModel> storages
		{
			get { return m_storages; }
		}
	}
}
