/*
 * Keeps a serializable list of asset entries. Each entry has an id and separate Android and iOS
 * version counters and hashes. An id lookup dictionary is built after deserialization. The Touch
 * methods mark entries to keep and bump the platform version when the hash changes or force is
 * set. Truncate drops unmarked entries and reports their ids, and DiffIds lists ids that are new
 * or whose version grew. Until OnDeserialize runs, lookups fall back to a list search; CreateOrGet
 * and Truncate keep the dictionary in step when it exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IndexEntry = President.Assets.AssetIndex.Entry;

namespace President.Assets
{
[StaticSerializable]
public class AssetIndex : IStaticSerializable, IDeserializationHandler
{
    [StaticSerializable]
    public class Entry : IStaticSerializable
    {
        /// <summary>
        /// Not read by Deserialize, so it is false after loading. The Touch methods set it, and
        /// Truncate removes entries where it is still false.
        /// </summary>
        public bool keep = false;

        [SerializableField("id"     )] public string id;

        [SerializableField("androidVersion"), Optional] public XorInt  androidVersion;
        [SerializableField("androidHash"   ), Optional] public string  androidHash   ;

        [SerializableField("iosVersion"    ), Optional] public XorInt  iosVersion;
        [SerializableField("iosHash"       ), Optional] public string  iosHash   ;

        public Entry() {}
        public Entry(string id) { this.id = id; }

        private static DicKey __id             = new DicKey("id");
        private static DicKey __androidVersion = new DicKey("androidVersion");
        private static DicKey __androidHash    = new DicKey("androidHash");
        private static DicKey __iosVersion     = new DicKey("iosVersion");
        private static DicKey __iosHash        = new DicKey("iosHash");

        /// <summary>
        /// version and hash read and write the Android fields only, so comparisons through them,
        /// such as in DiffIds, use Android values.
        /// </summary>
        public int version
        {
            get{ return androidVersion; }
            set{ androidVersion = value; }
        }

        public string hash
        {
            get{ return androidHash; }
            set{ androidHash = value; }
        }
		
		/// <summary>
		/// id is read with Push as a required field. The four platform fields are read only when
		/// TryPush finds them, so absent ones keep their defaults.
		/// </summary>
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			IDeserializationRoot deserializer = null;
			
			                      deserializer = dic.Push(__id);
			                      // String values are taken directly; other value kinds go through
			                      // the general deserializer and are cast to string.
			                      this     .id = (deserializer.isString) ? deserializer.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), deserializer);
                                  dic.Pop();

            if (dic.TryPush(__androidVersion))
			{
				deserializer = dic;
				this.androidVersion = new XorInt(deserializer.intValue, ctx);
			    dic.Pop();
			}
			
			if (dic.TryPush(__androidHash))
			{
				deserializer = dic;
                this.androidHash = (deserializer.isString) ? deserializer.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), deserializer);
                dic.Pop();
            }
			
			if (dic.TryPush(__iosVersion))
			{
				deserializer = dic;
				this.iosVersion = new XorInt(deserializer.intValue, ctx);
			    dic.Pop();
			}
			
			if (dic.TryPush(__iosHash))
			{
				deserializer = dic;
                this.iosHash = (deserializer.isString) ? deserializer.stringValue : (string)ObjSerializer.DeserializeImpl(ctx, typeof(string), deserializer);
                dic.Pop();
            }
		}
    }

    [SerializableField("entries")]
    List<IndexEntry> m_entries = new List<IndexEntry>();
    /// <summary>
    /// Built by OnDeserialize and null until then; a null dictionary switches Get to a list search.
    /// </summary>
    Dictionary<string, IndexEntry> m_dic;

    private static DicKey __m_entries = new DicKey("entries");

	void IDeserializationHandler.OnDeserialize()
	{
		// ハッシュ用dicを作成する
		if (m_entries == null) {
			return;
		}

		// Entries with null or empty ids are left out. With duplicate ids the later entry wins, so
		// two entries with id a leave a mapped to the second.
		m_dic = new Dictionary<string, Entry>();
		
		foreach (var e in m_entries){
			if (string.IsNullOrEmpty(e.id) == false) {
				m_dic[e.id] = e;
			}
		}
	}

	void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
	{
		IDeserializationRoot list = dic.Push(__m_entries);
		// A null entries value leaves m_entries null, and OnDeserialize then builds no dictionary.
		if (list.isNull)
		{
			m_entries = null;
		}
		else
		{
			int count = list.listCount;
			m_entries = new List<IndexEntry>(count);
			for (int i = 0; i < count; i++)
			{
				// Each element is pushed by index, deserialized as an Entry and popped before the
				// next one.
				list.Push(i);
				IndexEntry entry = (IndexEntry)ObjSerializer.DeserializeIStaticSerializable(ctx, typeof(IndexEntry), list);
				list.Pop();
				m_entries.Add(entry);
			}
		}
		dic.Pop();
	}

    public string[] getIds()
    {
        return m_entries.Select(e => e.id).ToArray();
    }

    public void Truncate(Action<string> onTruncate)
    {
        // Entries are split by keep before m_entries is replaced. If the dictionary exists, it is
        // rebuilt from the kept entries, and then onTruncate receives each dropped id; for
        // example, a kept a and an unkept b leave a and report b.
        var truncated = m_entries.Where(x => !x.keep).ToList();
        m_entries = m_entries.Where(x =>  x.keep).ToList();
        if (m_dic != null)
        {
            ((IDeserializationHandler)this).OnDeserialize();
        }

        foreach (var e in truncated)
        {
            onTruncate(e.id);
        }
    }
	
	public IndexEntry CreateOrGet(string id)
	{
		// Lookup here is a linear search even when the dictionary exists. A new entry is appended,
		// and it is also registered in the dictionary if one exists and the id is non-empty.
		int n = m_entries.FindIndex(x => x.id == id);
		
		if (n < 0)
		{
			Entry e = new Entry(id);
			m_entries.Add(e);
			if (m_dic != null && string.IsNullOrEmpty(id) == false) {
				m_dic[id] = e;
			}

			return e;
		}
		
		return m_entries[n];
	}

    public void TouchIos(string id, string hash, bool force)
	{
		var e = CreateOrGet(id);
		
		e.keep = true;
		
        // keep is set regardless. The iOS version bumps only on a changed hash or force, so
        // version 3 with a new hash becomes 4.
        if (e.iosHash != hash || force)
		{
			e.iosHash = hash;
            e.iosVersion += 1;
        }
    }

    public void TouchAndroid(string id, string hash, bool force)
    {
        var e = CreateOrGet(id);

        e.keep = true;

        // Same rule for Android: the version increments only on a changed hash or when force is
        // set.
        if (e.androidHash != hash || force)
        {
            e.androidHash = hash;
            e.androidVersion += 1;
        }
    }

    public IndexEntry Get(string id)
	{
        // With the dictionary, an unknown id returns null; without it, the first list entry with
        // that id is returned.
        if (m_dic != null)
        {
            Entry entry = null;
            m_dic.TryGetValue(id, out entry);
            return entry;
        }

        return m_entries.Find(x => x.id == id);
	}

    public static string[] DiffIds(AssetIndex oldIndex, AssetIndex newIndex)
	{
		// With no old index, every id in the new index counts as changed.
		if (oldIndex == null)
		{
            return newIndex.m_entries.Select(x => x.id).ToArray();
		}

		var entries = newIndex.m_entries.Where(newEntry => {
		    var oldEntry = oldIndex.Get(newEntry.id);

            if (oldEntry == null)
            {
                return true;
            }

            // An id is listed if it is absent from the old index or its version grew. For example,
            // old 2 and new 3 is listed, while 3 and 3 is not. Ids found only in the old index are
            // never listed.
            return oldEntry.version < newEntry.version;
		});

        return entries.Select(x => x.id).ToArray();
	}
}
}
