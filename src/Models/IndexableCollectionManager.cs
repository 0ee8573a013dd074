/*
 * Keeps pluggable indexers in step with the collection. Added elements are registered with each
 * indexer from GetIndexers, and removed ones are unregistered. Modify returns a scope for changing
 * an element's indexed values while it is out of every index.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
  public class IndexableCollectionManager<T> : CollectionManager<T> where T : IHasHash
  {
    public IndexableCollectionManager() { }

    /// <summary>
    /// Yields no indexers by default, so adding or removing elements indexes nothing. GetIndexers
    /// is re-run on every call, so it must yield the same indexers each time for Unmanage to undo
    /// Manage.
    /// </summary>
    protected virtual IEnumerable<Indexer> GetIndexers()
    {
      yield break;
    }

    protected override void OnAddElement(T element)
    {
      Manage(element);
    }

    protected override void OnRemoveElement(T element)
    {
      Unmanage(element);
    }

    public void Manage(T element)
    {
      foreach(var indexer in GetIndexers())
      {
        indexer.Add(element);
      }
    }

    public void Unmanage(T element)
    {
      // Removes in the opposite order to Manage's adds.
      foreach (var indexer in GetIndexers().Reverse())
      {
        indexer.Remove(element);
      }
    }

    public Modification Modify(T element)
    {
      return new Modification(this, element);
    }

    /// <summary>
    /// Intended for a using block: the element leaves every index on construction and rejoins on
    /// Dispose.
    /// </summary>
    public class Modification : System.IDisposable
    {
      private T m_element;
      private IndexableCollectionManager<T> m_manager;

      public Modification(IndexableCollectionManager<T> manager, T element)
      {
        m_manager = manager;
        m_element = element;
        m_manager.Unmanage(m_element);
      }

      public void Dispose()
      {
        m_manager.Manage(m_element);
      }
    }

    public abstract class Indexer
    {
      public abstract void Add(T add);
      public abstract void Remove(T add);
    }
  }
}
