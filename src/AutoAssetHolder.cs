/*
 * Owns a set of requesters built from generators and replaces or disposes them as a group. Set
 * generates the new requesters before disposing the old ones, so the new loads are already
 * requested when the old holders are released.
 */
using System.Collections.Generic;
using System.Linq;

namespace President
{
    public class AutoAssetHolder
    {
        private List<IRequester> m_requesters = new List<IRequester>();

        public void Set<T>(IEnumerable<T> locations) where T : IRequesterGenerator
        {
            var recievers = locations.Select(x => x.Generate()).ToList();

            foreach (var requester in m_requesters)
            {
                requester.Dispose();
            }
            m_requesters = recievers;
        }

        public void Dispose()
        {
            foreach (var requester in m_requesters)
            {
                requester.Dispose();
            }
            m_requesters.Clear();
        }
    }
}
