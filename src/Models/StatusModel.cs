

namespace President.Models
{
	/// <summary>
	/// ステータスのモデルクラス
	/// </summary>
	public class StatusModel : ModelBase, IHasHash
	{
		/// <summary>
		/// ステータスのタイプ
		/// </summary>
		[SerializableField("status")]
		private bool m_status;

		#region getter
		/// <summary>
		/// Read-only. It stays false unless the serialized "status" field sets it.
		/// </summary>
		public bool status { get { return m_status; } }

		#endregion
	}
}
