/*
 * Holds a table of text entries keyed by id and loads it as a named asset from a path under
 * LangPacks with a .json extension, through the generic SerializableAsset base. Serialization
 * writes the entries as a plain list. Deserialization reads that list back and indexes it by id
 * into the existing table, so a later entry with a repeated id replaces an earlier one. Key
 * lookups go straight to the dictionary and throw KeyNotFoundException on an unknown key.
 * LangEntry pairs an id with a TranslateModel built from four strings, and LangEntry.Ref stores
 * only the id and resolves it against a LangPack passed in.
 */
using System.Collections.Generic;
using System.Linq;
using MessagePack;

namespace President.Models
{
	public class LangPack : SerializableAsset< LangPack >, IObjSerializable, IObjDeserializable
	{
		#region インスタンス変数

		/// <summary>
		/// エントリテーブル。
		/// </summary>
		private Dictionary<string, LangEntry> m_entries = new Dictionary<string, LangEntry>();
		#endregion
		#region メソッド

		object IObjSerializable.Serialize(SerializationContext ctx)
		{
			// The id is not written separately, because each entry carries its own id field. The
			// list order follows the dictionary's enumeration order.
			return ObjSerializer.Serialize(m_entries.Values.ToList(), ctx);
		}
		
		void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
		{
			List<LangEntry> entries = ObjSerializer.Deserialize<List<LangEntry>>(o, ctx);
			
			foreach(LangEntry entry in entries)
			{
				// This is an indexer assignment rather than Add, so a duplicate id overwrites the
				// earlier entry instead of throwing.
				m_entries[entry.id] = entry;
			}
		}

		public override string GetPath(string name)
		{
			// For example, the name "ja" gives "LangPacks/ja.json", and this is the path
			// SerializableAsset hands to Resources.Load.
			return "LangPacks/" + name + ".json";
		}


		/// <summary>
		/// エントリテーブルに登録されているキーの列挙子を返す。
		/// </summary>
		public IEnumerable<string> GetKeys()
		{
			return m_entries.Keys;
		}


		/// <summary>
		/// エントリテーブルに登録されているエントリの列挙子を返す。
		/// </summary>
		public IEnumerable<LangEntry> GetValues()
		{
			return m_entries.Values;
		}


		/// <summary>
		/// エントリを追加する。
		/// </summary>
		public void Add(LangEntry entry)
		{
			m_entries[entry.id] = entry;
		}


		/// <summary>
		/// キーに該当するエントリを返す。
		/// </summary>
		public LangEntry GetEntry(string key)
		{
			// An unknown key throws KeyNotFoundException instead of returning null.
			return m_entries[key];
		}


		/// <summary>
		/// キーに該当するエントリが持つテキスト値を返す。
		/// </summary>
		public string Get(string key)
		{
			// The TranslateModel is returned as a string through a conversion it defines. An
			// unknown key throws, as in GetEntry.
			return m_entries[key].model;
		}
		#endregion
	}

	public class LangEntry
	{
		#region メンバ変数

		/// <summary>
		/// エントリのキー名。
		/// </summary>
		[SerializableField("id")]
		public string id;

		/// <summary>
		/// 言語テーブル。
		/// </summary>
		[SerializableField("lang")]
		private TranslateModel m_model;
		#endregion
		#region コンストラクタ

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public LangEntry()
		{
		}

	    /// <summary>
	    /// The four strings go to TranslateModel in the order ja, en, ch, kr.
	    /// </summary>
	    public LangEntry(string id, string ja, string en, string ch, string kr)
		{
			this.id = id;
			m_model = new TranslateModel(ja, en, ch, kr);
		}
        #endregion
        #region プロパティ
        
        public TranslateModel model
        {
            get { return m_model; }
        }
        #endregion

        #region インナークラス

        /// <summary>
        /// Serializes to the bare id string, so a reference in data is just the key.
        /// </summary>
        public class Ref : IObjSerializable, IObjDeserializable {
			#region メソッド

			object IObjSerializable.Serialize(SerializationContext ctx)
			{
				return id;
			}
			
			void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
			{
				id = o.stringValue;
			}

			public LangEntry Get(LangPack langPack)
			{
				// The id is looked up again on every call. An id missing from the pack throws.
				return langPack.GetEntry(id);
			}
			#endregion
			#region コンストラクタ

			public Ref()
			{
			}

			public Ref(string id)
			{
				this.id = id;
			}
			#endregion
			#region インスタンス変数

			public string id;
			#endregion
		}
        #endregion
    }
}
