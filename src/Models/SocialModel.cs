/*
 * Holds a user's birth date and the selected model and color numbers. The two numbers are
 * serialized, with the model defaulting to 1, while the birth date has no serialization attribute.
 */
using System;


namespace President.Models
{
	public class SocialModel : ModelBase
	{
		/// <summary>
		/// 誕生日
		/// </summary>
		private DateTime m_birth;

		/// <summary>
		/// 選択しているモデルID
		/// </summary>
		[SerializableField("id", "選択しているモデルID")]
		private XorInt m_modelId = 1;

		/// <summary>
		/// 選択しているカラーの種類
		/// </summary>
		[SerializableField("variationNum", "選択しているカラーの種類")]
		private XorInt m_colorId;

		#region getter
		public DateTime birth { get { return m_birth; } set { m_birth = value; } }
		public int modelId { get { return m_modelId; } set { m_modelId = value; } }
		public int colorId { get { return m_colorId; } set { m_colorId = value; } }
		#endregion
	}
}
