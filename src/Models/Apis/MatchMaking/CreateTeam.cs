/*
 * Describes a request to /user-matchings/create-team, typed by MatchMakingModel, that posts a
 * tournament id, a ready flag and a cross-region info string.
 */
using President.Networking;

namespace President.Models.Apis.MatchMaking {
    //プライベートマッチ用の部屋を作成する
    [EntryPoint("/user-matchings/create-team", "プライベートマッチ用の部屋を作成する")]
    public class CreateTeam:Api<MatchMakingModel> {
        

        //マルチID マルチIDとは起動時にサーバーに問い合わせて取得しているトーナメントのID
        [PostParam("multiId", "トーナメント")]
        protected int m_tournamentId;
        
        //即Ready
        [PostParam("ready", "即Ready")]
        protected bool m_ready;
        
        //リージョンまたぎの情報
        [PostParam("info", "リージョンまたぎの情報")]
        protected string m_info;
        
        //プライベートマッチ
        public CreateTeam(TournamentModel model, string info) {
            m_tournamentId = model.id;
            m_info = info;
            // Ready is set to false, and the constructor takes no argument that could ask for an
            // immediate Ready.
            m_ready = false;
            
        }
    }
}
