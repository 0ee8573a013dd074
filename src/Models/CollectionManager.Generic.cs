/*
 * Keeps an ordered list of elements that each carry a hash, plus a dictionary from hash to element
 * for fast lookups. Add, Remove and Replace update both the list and the index and call the
 * virtual OnAddElement and OnRemoveElement hooks, which subclasses use to keep their own side
 * tables in step. Loading rebuilds the index and replays OnAddElement for every loaded element.
 * The nested Ref holds only a hash, resolves it against a manager when asked, and serializes as a
 * plain string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models
{
    public class CollectionManager<T> : CollectionManager, IEnumerable<T>, IObjSerializable, IObjDeserializable, IGetObjectByHash
        where T : IHasHash
    {
        /// <summary>
        /// A reference that stores just the target's hash, so it can be saved and loaded without
        /// the target and resolved later through GetValue or GetObject.
        /// </summary>
        public class Ref : IObjSerializable, IObjDeserializable, IHasHash, IHashSettable
        {
            protected string m_hash;
            public Ref()
            {
            }

            public Ref(string hash)
            {
                m_hash = hash;
            }

            /// <summary>
            /// A null object gives an empty hash, so isValid is false for it.
            /// </summary>
            public Ref(T obj)
            {
                if (obj == null)
                {
                    m_hash = string.Empty;
                }
                else
                {
                    m_hash = obj.hash;
                }
            }

            /// <summary>
            /// Shared instance built with the parameterless constructor, so its hash is null and
            /// isValid is false.
            /// </summary>
            public static readonly CollectionManager<T>.Ref empty = new CollectionManager<T>.Ref();

            void IHashSettable.SetHash(string hash)
            {
                m_hash = hash;
            }

            public string hash
            {
                get
                {
                    return m_hash;
                }
            }

            public static System.Type GetElementType()
            {
                return typeof(T);
            }

            public object GetObject(IGetObjectByHash manager)
            {
                return manager.GetObjectByHash(hash);
            }

            public T GetValue(CollectionManager<T> manager)
            {
                return manager.GetByHash(hash);
            }

            public bool isValid
            {
                get
                {
                    return !string.IsNullOrEmpty(hash);
                }
            }

            public virtual object Serialize(SerializationContext ctx)
            {
                return m_hash;
            }

            /// <summary>
            /// A null node leaves the current hash as it was rather than clearing it.
            /// </summary>
            public virtual void Deserialize(SerializationContext ctx, IDeserializationRoot o)
            {
                if (o.isNull)
                {
                    return;
                }
                m_hash = o.stringValue;
            }

            public override string ToString()
            {
                return string.Format("{0}( {1} )", this.GetType(), hash);
            }

            public static object GetSchema()
            {
                return typeof(string);
            }
        }
        /// <summary>
        /// Insertion order is kept; two elements with the same hash can both sit in the list while
        /// the index keeps only the last one.
        /// </summary>
        [Describe("要素")]
        protected List<T> m_elements;
        /// <summary>
        /// AddIndex overwrites on a duplicate hash, so every list change must also go through
        /// AddIndex and RemoveIndex or lookups and the list drift apart.
        /// </summary>
        private Dictionary<string, object> m_hashIndex = new Dictionary<string, object>();

        public CollectionManager()
        {
            m_elements = new List<T>();
        }

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            return ObjSerializer.Serialize(elements, null);
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            m_elements = ObjSerializer.Deserialize<List<T>>(o, ctx);
            // Either a fresh dictionary sized to the loaded count or the old one cleared, so no
            // hash from before the load remains.
            if(m_elements.Count > 0) {
                m_hashIndex = new Dictionary<string, object>(m_elements.Count);
            } else {
                m_hashIndex.Clear();
            }
            foreach(var e in elements)
            {
                AddIndex(e);
                // Subclass hooks run for loaded elements too, exactly as if each had been added
                // with Add.
                OnAddElement(e);
            }
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return m_elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_elements.GetEnumerator();
        }

        protected IEnumerable<T> elements
        {
            get
            {
                return m_elements;
            }
        }


        public override int count
        {
            get
            {
                return m_elements.Count;
            }
        }

        public static System.Type GetSelfType()
        {
            return typeof(CollectionManager<T>);
        }

        /// <summary>
        /// No duplicate check: an element whose hash is already present is appended again and the
        /// index points at the new one.
        /// </summary>
        public void Add(T val)
        {
            m_elements.Add(val);
            AddIndex(val);
            OnAddElement(val);
        }

        protected virtual void OnAddElement(T element)
        {
        }

        public bool Contains(string hash)
        {
            return m_hashIndex.ContainsKey(hash);
        }

        /// <summary>
        /// Does nothing for null or for a hash not in the index. The hook runs before the element
        /// leaves the index and the list, so OnRemoveElement still sees it there.
        /// </summary>
        public void Remove(T val)
        {
            if(val == null)
            {
                return;
            }
            if (!m_hashIndex.ContainsKey(val.hash))
            {
                return;
            }
            OnRemoveElement(val);
            RemoveIndex(val);
            m_elements.Remove(val);
        }

        public void Replace(T removeVal, T addVal)
        {
            // The slot is found by hash, so the replacement keeps the old element's position; if
            // the hash is absent nothing changes and no hook runs.
            int i = m_elements.FindIndex(x => x.hash == removeVal.hash);
            if (i < 0)
            {
                return;
            }
            OnRemoveElement(removeVal);
            RemoveIndex(removeVal);
            // The index is updated before the slot is overwritten, and OnAddElement runs last, so
            // the hook sees addVal already in place.
            AddIndex(addVal);
            m_elements[i] = addVal;
            OnAddElement(addVal);
        }

        public void Clear()
        {
            m_elements.Clear();
            m_hashIndex.Clear();
        }
        protected virtual void OnRemoveElement(T element)
        {
        }
        #region IGetObjectByHash member

        public T GetByHash(string hash)
        {
            return (T)this.GetObjectByHash(hash);
        }

        /// <summary>
        /// Consults only the index, not the list; TryGetValue leaves obj null when the hash is
        /// absent.
        /// </summary>
        public object GetObjectByHash(string hash)
        {
            object obj = null;
            m_hashIndex.TryGetValue(hash, out obj);
            return obj;
        }
        #endregion IGetObjectByHash member

        protected void AddIndex(T val)
        {
            m_hashIndex[val.hash] = val;
        }

        private void RemoveIndex(T val)
        {
            m_hashIndex.Remove(val.hash);
        }
    }
}
