/*
 * Describes player levels. LevelDefBase supplies the ILevelable members shared by level-like
 * definitions: lookups by value and for the next level go through LevelIndexer, and every such
 * definition is tagged with defaultTag. LevelDef reads its fields from the server record in a
 * fixed Push/Pop order. It uses its id as the level value and its total people count as the target
 * value, and it compares levels by value.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public abstract class LevelDefBase<T> : Def<T>, ILevelable where T : Def, ILevelable
	{
		public abstract int GetValue();
		public abstract long GetTargetValue();

		public static readonly object defaultTag = 1; //お金でレベルアップするタイプだったら1, ドリンクだったらそれ以外にする
		object ILevelable.tag { get { return defaultTag; } }
		
		/// <summary>
		/// Passes this instance to LevelIndexer.GetNext as T; if this object is not a T, the as
		/// cast hands over null.
		/// </summary>
		public T GetNextLevel()
		{
			return Indexer<LevelIndexer>().GetNext<T>(this as T);
		}

		/// <summary>
		/// Looks up by value under defaultTag, so only definitions that report that tag through
		/// ILevelable are found.
		/// </summary>
		public static T GetByValue(long value)
		{
			return Indexer<LevelIndexer>().Get<T>(value, defaultTag);
		}
	}

	/// <summary>
	/// Level Definition
	/// </summary>
	[StaticSerializable]
	public class LevelDef : LevelDefBase<LevelDef>, IStaticSerializable
	{
		[SerializableField("totalPeople")]
		private XorLong m_people;

		[SerializableField("mobCount")]
		private XorInt m_mobCount;

        [Optional]
        [SerializableField("personId")]
        private XorInt m_person;

		[SerializableField("missionId")]
		private XorInt m_missionId;

		[SerializableField("message")]
		private TranslateModel m_message;

		[SerializableField("rewards")]
        [Optional]
		protected List<Reward> m_rewards;

		[SerializableField("voiceFileName", "ペニーの声")]
		private TranslateModel m_voice;

		[SerializableField("faceAnimationFileName", "ペニーのフェイスモーション")]
		private TranslateModel m_faceAnim;

		[SerializableField("bodyAnimationFileName", "ペニーのボディーモーション")]
		private TranslateModel m_bodyAnim;

		private static DicKey __m_people = new DicKey("totalPeople");
		private static DicKey __m_mobCount = new DicKey("mobCount");
		private static DicKey __m_person = new DicKey("personId");
		private static DicKey __m_missionId = new DicKey("missionId");
		private static DicKey __m_message = new DicKey("message");
		private static DicKey __m_rewards = new DicKey("rewards");
		private static DicKey __m_voice = new DicKey("voiceFileName");
		private static DicKey __m_faceAnim = new DicKey("faceAnimationFileName");
		private static DicKey __m_bodyAnim = new DicKey("bodyAnimationFileName");
		private static DicKey __m_id = new DicKey("id");
		private static DicKey __m_compatibleVersion = new DicKey("v");

		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			// totalPeople is read through DeserializeIObjSerializable as an XorLong, unlike the
			// other numbers, which use intValue, so the target value keeps the long range.
			m_people = (XorLong)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(XorLong), dic.Push(__m_people));
			dic.Pop();
			m_mobCount = new XorInt(dic.Push(__m_mobCount).intValue, ctx);
			dic.Pop();
			// personId is optional, and m_person is assigned only when the key exists.
			if (dic.TryPush(__m_person))
			{
				m_person = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
			m_missionId = new XorInt(dic.Push(__m_missionId).intValue, ctx);
			dic.Pop();
			m_message = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_message));
			dic.Pop();
			// rewards is optional. An absent key leaves m_rewards untouched, and an explicit null
			// stores null. Otherwise each element is pushed by index, deserialized as a Reward and
			// popped before the next one, so the list keeps the source order.
			if (dic.TryPush(__m_rewards))
			{
				if (dic.isNull)
				{
					m_rewards = null;
				}
				else
				{
					int count = dic.listCount;
					m_rewards = new List<Reward>(count);
					for (int i = 0; i < count; i++)
					{
						dic.Push(i);
						var reward = (Reward)ObjSerializer.DeserializeObject(ctx, typeof(Reward), dic);
						dic.Pop();
						m_rewards.Add(reward);
					}
				}
				dic.Pop();
			}
			m_voice = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_voice));
			dic.Pop();
			m_faceAnim = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_faceAnim));
			dic.Pop();
			m_bodyAnim = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), dic.Push(__m_bodyAnim));
			dic.Pop();
			m_id = new XorInt(dic.Push(__m_id).intValue, ctx);
			dic.Pop();
			if (dic.TryPush(__m_compatibleVersion))
			{
				m_compatibleVersion = new XorInt(dic.intValue, ctx);
				dic.Pop();
			}
		}

        #region プロパティ
        //レベル
        public int value { get { return id; } }
        public override int GetValue() { return value; }
		
		public long people { get { return m_people; } }
		public int mobCount { get { return m_mobCount; } }
        public int person { get { return m_person; } }
		public int missionId { get { return m_missionId; } }
		public string message { get { return m_message; } }
		/// <summary>
		/// Never returns null. A missing or null rewards list yields a new empty list on each read,
		/// so items added to that list are not kept.
		/// </summary>
		public List<Reward> rewards { get { return m_rewards ?? new List<Reward>(); } }

		public string voice { get { return m_voice; } }
		public string faceAnim { get { return m_faceAnim; } }
		public string bodyAnim { get { return m_bodyAnim; } }
		#endregion

		/// <summary>
		/// Both values are fixed at 1 for every level and are not read from data.
		/// </summary>
		public int increasePerSec { get { return 1; } }
		public int environment { get { return 1; } }

		/// <summary>
		/// The target of a level is its totalPeople count, read as a long.
		/// </summary>
		public override long GetTargetValue()
		{
			return people;
		}

		//static
		public static bool operator <(LevelDef a, LevelDef b) { return a.GetValue() < b.GetValue(); }
		/// <summary>
		/// Both operators compare GetValue, which is the id, and a null operand throws
		/// NullReferenceException.
		/// </summary>
		public static bool operator >(LevelDef a, LevelDef b) { return a.GetValue() > b.GetValue(); }
	}
}
