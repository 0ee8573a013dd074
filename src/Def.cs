using System.Collections.Generic;

namespace President
{
	/// <summary>
	/// Common base of the master-data rows. Every row has the key "id" and may have "v", the
	/// oldest data version it is compatible with (1 when absent).
	/// </summary>
	public abstract class Def : IValidatable
	{
		/// <summary>
		/// A row id as generated readers pass it to Def&lt;T&gt;.Ref.
		/// </summary>
		public struct Id
		{
			readonly int m_value;

			Id(int value)
			{
				m_value = value;
			}

			public static explicit operator Id(int value)
			{
				return new Id(value);
			}

			public static implicit operator int(Id id)
			{
				return id.m_value;
			}
		}

		[SerializableField("id")]
		protected XorInt m_id;

		[SerializableField("v"), Optional]
		protected XorInt m_compatibleVersion = 1;

		public int id { get { return m_id; } }

		internal int compatibleVersion { get { return m_compatibleVersion; } }

		/// <summary>
		/// The parts that validate along with this row; none by default.
		/// </summary>
		public virtual IEnumerable<IValidatable> validatables
		{
			get { yield break; }
		}

		public virtual void Validate()
		{
			foreach (var v in validatables)
			{
				v.Validate();
			}
		}
	}
}
