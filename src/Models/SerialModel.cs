using System;

namespace President.Models
{
	/// <summary>
	/// A serial-code campaign the player can enter a code for: its name and the last day a code is
	/// accepted.
	/// </summary>
	public class SerialModel
	{
		[SerializableField("name")]
		protected TranslateModel m_name;

		[SerializableField("endDate")]
		protected DateTime m_endDate;

		public string name { get { return m_name; } }
		public DateTime endDate { get { return m_endDate; } }
	}
}
