/*
 * Describes a request to /user-matchings/entry, typed by MatchMakingModel, that starts matchmaking
 * for one tournament and posts a ready flag and cross-region info.
 */
using President.Networking;

namespace President.Models.Apis.MatchMaking {
    //トーナメントを指定してマッチメイキングを開始する
    [EntryPoint("/user-matchings/entry", "トーナメントを指定してマッチメイキングを開始する")]
    public class Start:Api<MatchMakingModel> {
        

        //マルチID マルチIDとは起動時にサーバーに問い合わせて取得しているトーナメントのID
        [PostParam("multiId", "トーナメント")]
        protected int m_tournamentId;
        
        //即Ready
        [PostParam("ready", "即Ready")]
        protected bool m_ready;
        
        //リージョンまたぎの情報
        [PostParam("info", "リージョンまたぎの情報")]
        protected string m_info;
        
        public Start(TournamentModel model, string info) {
            m_tournamentId = model.id;
            m_info = info;
            // Ready stays false and no constructor argument sets it, as in the team-creation and
            // team-join requests.
            m_ready = false;
        }
    }
}
