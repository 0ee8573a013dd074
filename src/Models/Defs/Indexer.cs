/*
 * The non-generic Indexer lets indexers be initialized from a plain object list. The generic
 * subclass casts each item to T and passes it to OnAddElement.
 */
using System.Collections.Generic;

namespace President.Models.Defs
{
	public class Indexer
	{
		public virtual void Initialize(List<object> list) { }
	}

	public class Indexer<T> : Indexer
	{
		public override void Initialize(List<object> list)
		{
			foreach (var o in list)
			{
				OnAddElement((T)o);
			}
		}
	
		public virtual void OnAddElement(T o) { }
		public virtual void OnRemoveElement(T o) { }
	}
}
