/*
 * Describes a request to /user-matchings/ai, typed by MatchMakingModel, that posts the given id
 * under the name multiId.
 */
using President.Networking;

namespace President.Models.Apis.MatchMaking {
    //AIを参加させる
    [EntryPoint("/user-matchings/ai", "AIを参加させる")]
    public class JoinAI:Api<MatchMakingModel> {

        //マルチID
        //  マルチIDとは起動時にサーバーに問い合わせて取得しているトーナメントのID
        [PostParam("multiId")]
        protected int m_multiAreaId;

        
        
        public JoinAI(int multiAreaId) {
            m_multiAreaId = multiAreaId;
            
        }
    }
}
