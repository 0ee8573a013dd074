using System;
using System.Reflection;

namespace President.Models
{
	/// <summary>
	/// 期間限定イベント
	/// A time-limited event. The "type" key chooses the subclass.
	/// </summary>
	[SuperClass(typeof(EventModelType), "type", SuperClassAttribute.Type.STRING)]
	public abstract class EventModel : IHasCompatibleVersion
	{
		[SerializableField("id")]
		protected XorInt m_id;

		[SerializableField("startAt", "開始日時")]
		protected DateTime m_startAt;

		[SerializableField("endAt", "終了日時")]
		protected DateTime m_endAt;

		[SerializableField("enablePicture", "図鑑を使えるか"), Optional]
		protected bool m_enablePicture;

		[SerializableField("acv"), TemporaryOptional]
		protected XorInt m_compatibleVersion = 1;

		public int id { get { return m_id; } }

		public DateTime startAt { get { return m_startAt; } }

		public DateTime endAt { get { return m_endAt; } }

		public bool enablePicture { get { return m_enablePicture; } }

		public int compatibleVersion { get { return m_compatibleVersion; } }

		/// <summary>
		/// Takes every serialized value of model, which describes the same event, so references to
		/// this instance stay valid.
		/// </summary>
		public void Reset(EventModel model)
		{
			var type = GetType();
			if (model.GetType() != type)
			{
				return;
			}
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.GetAttribute<SerializableFieldAttribute>() != null)
					{
						field.SetValue(this, field.GetValue(model));
					}
				}
			}
		}
	}
}
