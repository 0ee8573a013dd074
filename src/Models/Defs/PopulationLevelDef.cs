namespace President.Models.Defs
{
	using System.Collections.Generic;


	/// <summary>
	/// Pairs a population count with the mob models listed for that level.
	/// </summary>
	[StaticSerializable]
	public class PopulationLevelDef : Def<PopulationLevelDef>, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		/// <summary>
		/// 人口。
		/// </summary>
		[SerializableField("people")]
		private XorInt m_people;

		/// <summary>
		/// モブ一覧。
		/// </summary>
		[SerializableField("populationLevelMobs")]
		private List<PopulationLevelMobModel> m_mobs;
		
		/// <summary>
		/// <see cref="m_people"/> のプロパティ。
		/// </summary>
		public int people
		{
			get { return m_people; }
		}

		/// <summary>
		/// <see cref="m_mobs"/> のプロパティ。
		/// </summary>
		public List<PopulationLevelMobModel> mobs
		{
			// Returns the stored list itself, so changes alter the shared definition.
			get { return m_mobs; }
		}

	}
}
