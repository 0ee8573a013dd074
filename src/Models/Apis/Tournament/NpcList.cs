/*
 * Requests the NPC list for a multi id, posted as id, and reads the reply as an NpcListModel.
 */
using President.Networking;

namespace President.Models.Apis.Tournament
{
    /// <summary>
    /// Request model of /multis/npc-list
    /// NPCのリストを取得
    /// </summary>
    [EntryPoint("/multis/npc-list", "NPCの一覧を取得")]
    public class NpcList : Api<NpcListModel>
    {
        [PostParam("id")]
        protected int m_id;
        /// <summary>
        /// With this constructor m_id stays at the int default of 0.
        /// </summary>
        public NpcList()
        {
        }
        public NpcList(int multiId)
        {
            m_id = multiId;
        }
    }
}
