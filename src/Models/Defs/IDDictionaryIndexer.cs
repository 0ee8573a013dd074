/*
 * Maps an int id to a set of target values, with the retriever type R extracting both key and
 * target from each element. Adding puts the target into the key's set, removing takes it out, and
 * Get hands back the stored set itself.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public class IDDictionaryIndexer<T, R, O> : Indexer<T> where R : IDRetriever<T, O>, new()
	{
		HashSet<O> m_empty = new HashSet<O>();

		Dictionary<int, object> m_dictionary = new Dictionary<int, object>();
		
		/// <summary>
		/// R is built through its parameterless constructor, which the new() constraint guarantees.
		/// </summary>
		R m_retriever = new R();

		public override void OnAddElement(T o)
		{
			object arr = null;
			
			if (m_dictionary.TryGetValue(m_retriever.Retrieve(o), out arr))
			{
				(arr as HashSet<O>).Add(m_retriever.RetrieveTarget(o));
			}
			else
			{
				arr = new HashSet<O>();
				(arr as HashSet<O>).Add(m_retriever.RetrieveTarget(o));
				m_dictionary[m_retriever.Retrieve(o)] = arr;
			}
		}

		public override void OnRemoveElement(T o)
		{
			object arr = null;
			if (m_dictionary.TryGetValue(m_retriever.Retrieve(o), out arr))
			{
				(arr as HashSet<O>).Remove(m_retriever.RetrieveTarget(o));
			}
			else
			{
				new KeyNotFoundException(string.Format("remove {0} not found", o));
			}
		}

		public HashSet<O> Get(int id)
		{
			object arr = null;
			if (m_dictionary.TryGetValue(id, out arr))
			{
				return arr as HashSet<O>;
			}
			// Every unknown id gets this one shared empty set, so callers must not add to a
			// result.
			return m_empty;
		}
	}

	public abstract class IDRetriever<T, O>
	{
		public abstract int Retrieve(T obj);
		public abstract O RetrieveTarget(T obj);
	}
}
