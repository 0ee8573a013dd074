/*
 * Holds one text in Japanese, English, Chinese and Korean, returns the one for the current
 * language and round-trips through the custom serializer. Deserializing accepts either a bare
 * string, which is copied to all four fields and remembered in m_fromString, or a dictionary with
 * required ja and en keys and optional ch and kr keys. Serializing mirrors that choice and writes
 * back only the English text for instances read from a string.
 */
using System;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models
{
	[Describe("")]
	public class TranslateModel : IObjSerializable, IObjDeserializable
	{
		public TranslateModel() {}
		
		public TranslateModel(string ja, string en, string ch, string kr)
		{
			m_ja = ja;
			m_en = en;
			m_ch = ch;
			m_kr = kr;
		}
		
		public TranslateModel(string str) : this(str, str, str, str)
		{
		}
		
		protected string m_ja;
		protected string m_en;
		[TemporaryOptional]
		protected string m_ch;
		[TemporaryOptional]
		protected string m_kr;
		/// <summary>
		/// Set only when deserialized from a bare string; it makes Serialize emit a string instead
		/// of a dictionary.
		/// </summary>
		private bool m_fromString;
		
		private static DicKey __ja = new DicKey("ja");
		private static DicKey __en = new DicKey("en");
		private static DicKey __ch = new DicKey("ch");
		private static DicKey __kr = new DicKey("kr");
		void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
		{
			if (o.isString)
			{
				m_ja = m_en = m_ch = m_kr = o.stringValue;
				m_fromString = true;
			}
			var root = o;
			if (root.isDictionary)
			{
				// Each Push moves the cursor into a key and is paired with Pop to return to the
				// dictionary before the next key is read.
				m_ja = root.Push(__ja).stringValue;
				root.Pop();
				m_en = root.Push(__en).stringValue;
				root.Pop();
				if (root.ContainsKey(__ch))
				{
					m_ch = root.Push(__ch).stringValue;
					root.Pop();
				}
				if (root.ContainsKey(__kr))
				{
					m_kr = root.Push(__kr).stringValue;
					root.Pop();
				}
			}
		}
		
		object IObjSerializable.Serialize(SerializationContext ctx)
		{
			if (m_fromString)
			{
				return m_en;
			}
			return new Dictionary<string, object>
			{
				{ "ja", m_ja },
				{ "en", m_en },
				{ "ch", m_ch },
				{ "kr", m_kr }
			};
		}
		
		protected string ja
		{
			get { return m_ja; }
		}
		protected string en
		{
			get { return m_en; }
		}
		protected string ch
		{
			get { return m_ch; }
		}
		protected string kr
		{
			get { return m_kr; }
		}
		
		public string Value
		{
			get{ return GetValue();}
		}
		
		public static TranslateModel Empty()
		{
			return new TranslateModel(string.Empty, string.Empty, string.Empty, string.Empty);
		}
		
		private string GetValue()
		{
			switch(Singleton<LanguageManager>.Instance.currentLanguage)
			{
				case Language.ja:
					return m_ja;
				case Language.en:
					return m_en;
				case Language.ch:
					return m_ch;
				case Language.kr:
					return m_kr;
			}
			
			// Any language not matched above falls back to English.
			return m_en;
		}
		
		public static object GetSchema()
		{
			var schema = new Dictionary<string, Type>();
			schema.Add("ja", typeof(string));
			schema.Add("en", typeof(string));
			schema.Add("ch", typeof(string));
			schema.Add("kr", typeof(string));
			return schema;
		}
		
		/// <summary>
		/// Lets a model stand wherever a string is expected, giving the current-language text, or
		/// null for a null model.
		/// </summary>
		public static implicit operator string(TranslateModel model)
		{
			if (model == null)
			{
				return null;
			}
			
			return model.Value;
		}
	}
}
