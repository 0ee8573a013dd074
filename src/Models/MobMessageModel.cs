/*
 * Defines what a mob says in a given situation: its feeling type, message, sound, trigger
 * conditions and rewards. The data is loaded through a hand-written Deserialize that walks a
 * dictionary tree key by key. Every Push is paired with a Pop, so the cursor always returns to the
 * parent node before the next key is read. The id and type keys are read unconditionally; the
 * others are read only when present.
 */
using System.Collections.Generic;
using President.Models.Defs;
using System.Linq;
using Message;

namespace President.Models
{
    /// <summary>
    /// どの状況で建ちが何をしゃべるか等の定義
    /// </summary>
    [StaticSerializable]
    public class MobMessageModel : IStaticSerializable
    {
        [SerializableField("id")]
        protected XorInt m_id;
        [SerializableField("type")]
        protected FeelingType m_type;

        [Optional]
        [SerializableField("message")]
        protected TranslateModel m_message;

        [SerializableField("rewards")]
        [Optional]
        protected List<Reward> m_rewards;

        /// <summary>
        /// Starts empty, so a missing "triggers" key leaves an empty list, while a missing
        /// "rewards" key leaves m_rewards null.
        /// </summary>
        [SerializableField("triggers")]
        [Optional]
        protected List<Condition> m_conditions = new List<Condition>();

        [Optional]
        [SerializableField("soundName")]
        protected TranslateModel m_soundName;

        public virtual int id { get { return m_id; } }
        public virtual FeelingType type { get { return m_type; } }
        /// <summary>
        /// TranslateModel is returned as a string here, so an implicit conversion on TranslateModel
        /// does the work.
        /// </summary>
        public virtual string message { get { return m_message; } }
        /// <summary>
        /// Builds a new list on every call and keeps only the TargetUserCondtion entries, silently
        /// dropping other Condition subtypes; a null or empty source gives an empty list.
        /// </summary>
        public virtual List<TargetUserCondtion> conditions { get { return m_conditions.IsNullOrEmpty() ? Enumerable.Empty<TargetUserCondtion>().ToList() : m_conditions.OfType<TargetUserCondtion>().ToList(); } }
        public virtual List<Reward> rewards { get { return m_rewards; } }
        public virtual string soundName { get { return m_soundName; } }

        /// <summary>
        /// Cached keys whose names must match the SerializableField names; m_conditions is read
        /// from "triggers".
        /// </summary>
        private static DicKey __m_id = new DicKey("id");
	    private static DicKey __m_type = new DicKey("type");
	    private static DicKey __m_message = new DicKey("message");
	    private static DicKey __m_conditions = new DicKey("triggers");
	    private static DicKey __m_rewards = new DicKey("rewards");
	    private static DicKey __m_soundName = new DicKey("soundName");

        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic){
			IDeserializationRoot _d = null;
			// The id is wrapped in an XorInt built with the context.
			_d = dic.Push(__m_id); m_id = new XorInt(_d.intValue, ctx); dic.Pop();
			_d = dic.Push(__m_type); m_type = (FeelingType)ObjSerializer.DeserializeEnum(ctx, typeof(FeelingType), _d); dic.Pop();
			if(dic.TryPush(__m_message)){
				_d = dic; m_message = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), _d); dic.Pop();
			}
			if(dic.TryPush(__m_conditions)){
				// An explicit null node sets the list to null rather than empty. Otherwise each
				// element is deserialized polymorphically as a Condition, into a list pre-sized to
				// listCount.
				_d = dic; var _d1 = _d; if(_d1.isNull) { m_conditions = null; }
				else { var _count = _d1.listCount; m_conditions = new System.Collections.Generic.List<Condition>(_count); for(var _i=0;_i<_count;_i++){
					_d1.Push(_i); var _value = (Condition)ObjSerializer.DeserializeObject(ctx, typeof(Condition), _d1); _d1.Pop();
					m_conditions.Add(_value);
				} } dic.Pop();
			}
			if(dic.TryPush(__m_rewards)){
				// The same null-or-list handling as for the triggers, here producing Reward
				// objects.
				_d = dic; var _d1 = _d; if(_d1.isNull) { m_rewards = null; }
				else { var _count = _d1.listCount; m_rewards = new System.Collections.Generic.List<Reward>(_count); for(var _i=0;_i<_count;_i++){
					_d1.Push(_i); var _value = (Reward)ObjSerializer.DeserializeObject(ctx, typeof(Reward), _d1); _d1.Pop();
					m_rewards.Add(_value);
				} } dic.Pop();
			}
			if(dic.TryPush(__m_soundName)){
				_d = dic; m_soundName = (TranslateModel)ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), _d); dic.Pop();
			}
		}
    }
}
