using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// The serial-code campaigns open now.
	/// </summary>
	public class SerialListModel
	{
		[SerializableField("serials")]
		protected List<SerialModel> m_serials;

		public List<SerialModel> serials { get { return m_serials; } }
	}
}
