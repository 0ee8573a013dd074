namespace President.Models
{
	/// <summary>
	/// The player's number of unread notices.
	/// </summary>
	public class NoticeModel
	{
		[SerializableField("notice")]
		protected int m_notice;

		public int notice
		{
			get { return m_notice; }
		}
	}
}
