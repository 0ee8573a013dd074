using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
    /// <summary>
    /// Request model of /user-multi-areas/bet-list: the ids of the multi areas that are open for
    /// betting.
    /// </summary>
    [EntryPoint("/user-multi-areas/bet-list")]
    public class ListBetMulti : Api<ListBetMulti.Response>
    {
        public class Response
        {
            [SerializableField("ids")]
            protected List<int> m_ids;

            public List<int> ids
            {
                get { return m_ids; }
            }
        }
    }
}
