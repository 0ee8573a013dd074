/*
 * Indexes definitions that belong to one building and target another, so callers can list them by
 * either building. Each added element goes into two lists: one keyed by its building's id and one
 * keyed by its target's id, with 0 standing for a null building or target. Removal takes the
 * element out of both lists, and the Get methods enumerate the matching list lazily.
 */
using System.Collections.Generic;
using President.Models;

namespace President.Models.Defs
{
    public class TargetBuildingIndexer : Indexer<IHaveTargetBuilding>
    {
        Dictionary<int, List<IBelongsToBuilding>> m_dictionary = new Dictionary<int, List<IBelongsToBuilding>>();
        Dictionary<int, List<IHaveTargetBuilding>> m_Targetdictionary = new Dictionary<int, List<IHaveTargetBuilding>>();

        /// <summary>
        /// A null building maps to key 0, the same key that Get uses for a null BuildingDef.
        /// </summary>
        int RetrieveId(IBelongsToBuilding o)
        {
            if (o.building == null)
            {
                return 0;
            }
            
            return o.building.id;
        }
        int TargetId(IHaveTargetBuilding o)
        {
            return o.target == null ? 0: o.target.id;
        }

        public override void OnAddElement(IHaveTargetBuilding o)
        {
            List<IBelongsToBuilding> l = null;
            List<IHaveTargetBuilding> l2 = null;

            int id = RetrieveId(o);
            int id2 = TargetId(o);

            // Duplicates are not checked, so adding the same element twice lists it twice, and
            // each removal then takes out only one occurrence.
            if (m_dictionary.TryGetValue(id, out l))
            {                
                l.Add(o);
            }
            else
            {
                l = new List<IBelongsToBuilding>();                
                l.Add(o);
                m_dictionary[id] = l;
            }
            if (m_Targetdictionary.TryGetValue(id2, out l2))
            {
                l2.Add(o);
            }
            else
            {
                l2 = new List<IHaveTargetBuilding>();
                l2.Add(o);
                m_Targetdictionary[id2] = l2;
            }
        }

        public override void OnRemoveElement(IHaveTargetBuilding o)
        {
            int id = RetrieveId(o);
            int id2 = TargetId(o);
            List<IBelongsToBuilding> l = null;
            List<IHaveTargetBuilding> l2 = null;

            // Emptied lists stay in the dictionaries, so a key can map to an empty list.
            if (m_dictionary.TryGetValue(id, out l))
            {
                l.Remove(o);
            }
            if (m_Targetdictionary.TryGetValue(id2, out l2))
            {
                l2.Remove(o);
            }
        }        

        /// <summary>
        /// Each stored element is cast to T during iteration, so an element that is not a T throws
        /// InvalidCastException. Because the list is read lazily, adding or removing elements while
        /// a caller is still enumerating throws InvalidOperationException.
        /// </summary>
        public IEnumerable<T> Get<T>(BuildingDef building) where  T : IBelongsToBuilding
        {
            List<IBelongsToBuilding> l = null;

            var id = building == null ? 0 : building.id;

            if (m_dictionary.TryGetValue(id, out l))
            {
                foreach (T o in l)
                {
                    yield return o;
                }
            }
            else
            {
                yield break;
            }
        }
        /// <summary>
        /// Works like Get but looks up the list keyed by target id.
        /// </summary>
        public IEnumerable<T> GetTarget<T>(BuildingDef building) where T : IHaveTargetBuilding
        {
            List<IHaveTargetBuilding> l = null;

            var id = building == null ? 0 : building.id;

            if (m_Targetdictionary.TryGetValue(id, out l))
            {
                foreach (T o in l)
                {
                    yield return o;
                }
            }
            else
            {
                yield break;
            }
        }
    }
}
