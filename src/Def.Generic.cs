using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President
{
	/// <summary>
	/// The table of one master-data type. DefManager fills it by reflection (Unload then Load, or
	/// Prepare then LoadFromPrepared). Of the loaded rows, those whose "v" the current
	/// VersionContext accepts are visible; for an id with several such rows the last one wins.
	/// Reload chooses again after the version changes.
	/// </summary>
	public abstract class Def<T> : Def where T : Def
	{
		/// <summary>
		/// A row reference, stored as the plain id.
		/// </summary>
		public class Ref : President.Ref
		{
			public Ref() { }
			public Ref(int id) : base(id) { }
			public Ref(XorInt id) : base(id) { }
			public Ref(Def.Id id) : base((int)id) { }

			/// <summary>
			/// Throws when the id is not in the table.
			/// </summary>
			public T Value { get { return Get(id); } }

			/// <summary>
			/// Null when the id is not in the table.
			/// </summary>
			public T SafeValue { get { return SafeGet(id); } }

			/// <summary>
			/// Whether the id is in the table.
			/// </summary>
			public bool isValid { get { return SafeGet(id) != null; } }
		}

		/// <summary>
		/// A reference to a row of the subclass U, stored as the plain id like Ref.
		/// </summary>
		public class Ref<U> : President.Ref where U : T
		{
			public Ref() { }
			public Ref(int id) : base(id) { }
			public Ref(XorInt id) : base(id) { }

			/// <summary>
			/// Throws when the id is not in the table or its row is not a U.
			/// </summary>
			public U Value { get { return (U)(object)Get(id); } }

			/// <summary>
			/// What Reference gives for a row of U.
			/// </summary>
			public static implicit operator Ref<U>(Ref reference)
			{
				return reference == null ? null : new Ref<U>(reference.rawId);
			}
		}

		/// <summary>
		/// A reference that may point at no row.
		/// </summary>
		public class NullableRef : Ref
		{
			public NullableRef() { }
		}

		static List<T> s_loaded;
		static List<T> s_prepared;
		static List<T> s_all = new List<T>();
		static Dictionary<int, T> s_table = new Dictionary<int, T>();
		static Dictionary<Type, Indexer> s_indexers = new Dictionary<Type, Indexer>();

		public Ref Reference { get { return new Ref(m_id); } }

		/// <summary>
		/// list is the List&lt;T&gt; read from the master data.
		/// </summary>
		public static void Load(object list)
		{
			s_loaded = ((IEnumerable)list).Cast<T>().ToList();
			Build();
		}

		public static void Unload()
		{
			s_loaded = null;
			s_all = new List<T>();
			s_table = new Dictionary<int, T>();
			s_indexers = new Dictionary<Type, Indexer>();
		}

		public static void Reload()
		{
			if (s_loaded != null)
			{
				Build();
			}
		}

		/// <summary>
		/// Holds the rows until LoadFromPrepared, so several tables can switch over together.
		/// </summary>
		public static void Prepare(object list)
		{
			s_prepared = ((IEnumerable)list).Cast<T>().ToList();
		}

		/// <summary>
		/// Does nothing when nothing was prepared (for example, the table failed to load).
		/// </summary>
		public static void LoadFromPrepared()
		{
			if (s_prepared == null)
			{
				return;
			}
			var prepared = s_prepared;
			s_prepared = null;
			Unload();
			Load(prepared);
		}

		/// <summary>
		/// Throws KeyNotFoundException when the id is not in the table.
		/// </summary>
		public static T Get(int id)
		{
			T def;
			if (!s_table.TryGetValue(id, out def))
			{
				throw new KeyNotFoundException(string.Format("{0} {1} not found", typeof(T).Name, id));
			}
			return def;
		}

		public static T SafeGet(int id)
		{
			T def;
			s_table.TryGetValue(id, out def);
			return def;
		}

		public static IEnumerable<T> GetAll()
		{
			return s_all;
		}

		/// <summary>
		/// The indexer of type TIdx over the visible rows, built on first use and rebuilt after
		/// each load.
		/// </summary>
		public static TIdx Indexer<TIdx>() where TIdx : Indexer, new()
		{
			Indexer indexer;
			if (!s_indexers.TryGetValue(typeof(TIdx), out indexer))
			{
				indexer = CreateIndexer(typeof(TIdx));
			}
			return (TIdx)indexer;
		}

		static Indexer CreateIndexer(Type type)
		{
			var indexer = (Indexer)Activator.CreateInstance(type);
			indexer.Initialize(s_all.Cast<object>().ToList());
			s_indexers[type] = indexer;
			return indexer;
		}

		static void Build()
		{
			var all = new List<T>();
			var table = new Dictionary<int, T>();
			foreach (var def in s_loaded)
			{
				if (!VersionContext.IsCompatibleWith(def.compatibleVersion))
				{
					continue;
				}
				T old;
				if (table.TryGetValue(def.id, out old))
				{
					all[all.IndexOf(old)] = def;
				}
				else
				{
					all.Add(def);
				}
				table[def.id] = def;
			}
			s_all = all;
			s_table = table;
			// The indexers ([Indexed] ones too) are built on first use (Indexer<TIdx>): an indexer may
			// read rows of other tables, which DefManager loads in parallel with this one.
			s_indexers = new Dictionary<Type, Indexer>();

			if (ValidationContext.enabled)
			{
				foreach (var def in all)
				{
					def.Validate();
				}
			}
		}
	}
}
