using System;

namespace President.Models
{
	/// <summary>
	/// 予約された表示の貯蔵で使う建物情報
	/// </summary>
	public class ReservedStorageBuildingModel : StorageBuildingModel
	{
		[SerializableField("displayedAt")] protected DateTime m_displayedAt;

		public ReservedStorageBuildingModel(){}
		/// <summary>
		/// An omitted displayedAt is default(DateTime), which is earlier than any current time, so
		/// the building is displayable at once.
		/// </summary>
		public ReservedStorageBuildingModel(Defs.BuildingParameterDef def, int num, [System.Runtime.InteropServices.Optional]DateTime displayedAt)
			: base(def, num)
		{
			m_displayedAt = displayedAt;
		}

		public DateTime displayedAt { get { return m_displayedAt; } }

		/// <summary>
		/// 表示できる状態かを返す
		/// </summary>
		/// <returns><c>true</c> if this instance is displayable; otherwise, <c>false</c>.</returns>
		public bool displayable { get { return displayedAt <= TimeProvider.time; } }

		/// <summary>
		/// 即座に表示可能にする
		/// </summary>
		public void Boost()
		{
			// displayable uses <=, so setting the current time makes it true immediately.
			m_displayedAt = TimeProvider.time;
		}
	}
}
