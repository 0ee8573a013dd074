/*
 * Describes a join request to /user-multi-areas/join, typed by LoginModel, whose posted parameter
 * is the multi-area id given at construction.
 */
using President.Networking;

namespace President.Models.Apis {
    //マルチプレイのルームに入る
    //マルチプレイルームに参加する

    [EntryPoint("/user-multi-areas/join")]
    public class JoinMultiArea:Api<LoginModel> {

        //MultiID
        [PostParam("multiAreaId")]
        protected int m_multiAreaId;

        public JoinMultiArea(int multiAreaId) {
            m_multiAreaId = multiAreaId;
        }
    }
}
