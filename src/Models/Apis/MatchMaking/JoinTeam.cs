/*
 * Describes a request to /user-matchings/input-team, typed by MatchMakingModel, that joins a
 * private match room by its number and posts the tournament id, room number, ready flag and
 * cross-region info.
 */
using President.Networking;

namespace President.Models.Apis.MatchMaking {
    //プライベートマッチ(タッグマッチ)に参加する
    [EntryPoint("/user-matchings/input-team", "プライベートマッチ(タッグマッチ)に参加する")]
    public class JoinTeam:Api<MatchMakingModel> {
        

        //マルチID マルチIDとは起動時にサーバーに問い合わせて取得しているトーナメントのID
        [PostParam("multiId", "トーナメント")]
        protected int m_tournamentId;
        
        //部屋の番号
        [PostParam("partyNumber", "部屋の番号")]
        protected string m_partyNumber;
        
        //即Ready
        [PostParam("ready", "即Ready")]
        protected bool m_ready;
        
        //リージョンまたぎの情報
        [PostParam("info", "リージョンまたぎの情報")]
        protected string m_info;
        
        //プライベートマッチ
        public JoinTeam(TournamentModel model, string partyNumber, string info) {
            // The id is read from the given tournament model, so a null model throws here.
            m_tournamentId = model.id;
            m_partyNumber = partyNumber;
            m_info = info;
            m_ready = false;
            
        }
    }
}
