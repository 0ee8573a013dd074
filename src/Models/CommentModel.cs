/*
 * Holds a one-line comment that serializes as a plain string. A null value reads as the localized
 * fixed phrase, both through Value and through the implicit string conversion, which also handles
 * a null model.
 */
using Message;

namespace President.Models
{
    [Describe("一言コメント用")]
    public class CommentModel : IObjSerializable, IObjDeserializable
    {
        protected string m_value;

        public CommentModel(string text)
        {
            m_value = text;
        }

        public CommentModel()
        {
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            if (o.isString)
            {
                // Non-string input leaves m_value null, so Value yields the fixed phrase.
                m_value = o.stringValue;
            }
        }

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            return Value;
        }

        public string	Value
        {
            get { return m_value ?? GameString.GetString(Common_msg.COMMENT_FIXED_PHRASE); }
        }

		public static CommentModel	Empty()
		{
			// Stores an empty string, which is not null and so does not fall back to the fixed
			// phrase.
			return new CommentModel( string.Empty );
		}

        public static object GetSchema()
        {
            // 文字列でシリアライズされるのでそのスキーマを参照
            return typeof(string);
        }

        public static implicit operator string(CommentModel model)
        {
            if (model == null)
            {
                return GameString.GetString(Common_msg.COMMENT_FIXED_PHRASE);
            }

            return model.Value;
        }
    }
}
