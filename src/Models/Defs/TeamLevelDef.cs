namespace President.Models.Defs
{
	[StaticSerializable]
	public class TeamLevelDef : LevelDefBase<TeamLevelDef>, IStaticSerializable
	{
		public static readonly object defaultTag	= LevelTag.Normal;

		[SerializableField("totalPeople")]
		XorInt m_people;

		public int value	{ get { return id; } }
		public int people	{ get { return m_people; } }

		public override int GetValue() { return value; }
		public override long GetTargetValue() { return people; }

		public LevelDef ToLevel()
		{
			return Def<LevelDef>.Get(id);
		}

		public TeamLevelDef GetNextLevel()
		{
			return Def<TeamLevelDef>.Indexer<LevelIndexer>().GetNext<TeamLevelDef>(this);
		}


		#region Serializer
		static readonly DicKey __m_people = new DicKey("totalPeople");
		static readonly DicKey __m_id = new DicKey("id");
		static readonly DicKey __m_compatibleVersion = new DicKey("v");
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			var __obj__ = default(IDeserializationRoot);

			__obj__ = dic.Push(__m_people);
#if DOMBACHC9E501E045F84A2184E183EAE2885
			m_people = new XorInt(__obj__.intValue, ctx);
#else
			m_people = __obj__.intValue;
#endif

			dic.Pop();

			__obj__ = dic.Push(__m_id);
#if DOMBACHC9E501E045F84A2184E183EAE2885
			m_id = new XorInt(__obj__.intValue, ctx);
#else
			m_id = __obj__.intValue;
#endif

			dic.Pop();

			if (dic.TryPush(__m_compatibleVersion))
			{
				__obj__ = dic;
#if DOMBACHC9E501E045F84A2184E183EAE2885
				m_compatibleVersion = new XorInt(__obj__.intValue, ctx);
#else
				m_compatibleVersion = __obj__.intValue;
#endif

				dic.Pop();
			}
		}
		#endregion // Serializer
	}
}
