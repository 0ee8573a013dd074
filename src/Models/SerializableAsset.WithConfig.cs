/*
 * Loads JSON text assets from Resources by name and deserializes them as T, using a path built by
 * a new CONF instance. Results are cached per type in a table of weak references, so a cached
 * asset can still be garbage collected. Ref stores only an asset's name for serialization and
 * resolves it through Get each time value is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace President.Models
{
    public class SerializableAsset<T, CONF> : SerializableAsset
        where T : SerializableAsset
        where CONF : ISerializableAssetConfig, new()
    {
        public SerializableAsset()
        {
        }

        public override string GetPath(string name)
        {
            return new CONF().GetPath(name);
        }

        #region cache
        /// <summary>
        /// The table is static per closed generic type, so each T and CONF pair has its own cache;
        /// Flush clears only that pair's table.
        /// </summary>
        static Dictionary<string, WeakReference> s_table = new Dictionary<string, WeakReference>();

        public static void Flush()
        {
            s_table.Clear();
        }
        #endregion

        private static string LoadText(string name)
        {
            var conf = new CONF();
            var path = conf.GetPath(name);
            var asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;

            // A missing asset gives null, which Contains and Get treat as absent.
            var text = (asset != null) ? asset.text : default(string);

            // The TextAsset is unloaded as soon as its text has been copied into a string; only
            // the string is kept.
            Resources.UnloadAsset(asset);

            return text;
        }

        public static bool Contains(string name)
        {
            // This always loads the text from Resources and never looks at the cache.
            return LoadText(name) != null;
        }

        public static T Get(string name)
        {
            // A null or empty name returns default(T) without touching Resources.
            if (String.IsNullOrEmpty(name))
            {
                return default(T);
            }

            WeakReference weakRef = null;
            s_table.TryGetValue(name, out weakRef);
            if (weakRef != null && weakRef.IsAlive)
            {
                return (T)weakRef.Target;
            }
            // An entry whose object has been collected is removed, then the asset is loaded again
            // from Resources.
            if (weakRef != null)
            {
                s_table.Remove(name);
            }

            // 未キャッシュ時
            var text = LoadText(name);
            if (text == null)
            {
                return default(T);
            }

            T asset = Serializer.jsonSerializer.Deserialize<T>(text);
            // The requested name is copied onto the deserialized asset, so it does not depend on
            // the name stored in the JSON.
            asset.name = name;

            weakRef = new WeakReference(asset);
            s_table[name] = weakRef;
            return (T)weakRef.Target;
        }

        #region reference

        public class Ref : IObjSerializable, IObjDeserializable
        {
            string m_name;

            public Ref()
            {
            }

            public Ref(string name)
            {
                m_name = name;
            }

            /// <summary>
            /// A Ref serializes as the bare name string and is read back from stringValue.
            /// </summary>
            object IObjSerializable.Serialize(SerializationContext ctx)
            {
                return m_name;
            }

            void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
            {
                m_name = o.stringValue;
            }

            public string name
            {
                get { return m_name; }
            }

            public T value
            {
                // This calls Get on every read, so a reference to a missing asset returns
                // default(T) each time.
                get { return Get(m_name); }
            }

            public override string ToString()
            {
                return string.Format("{0} : {1}", GetType(), m_name);
            }
        }

        #endregion

        public override string ToString()
        {
            return string.Format("{0} : {1}", GetType(), name);
        }
    }
}
