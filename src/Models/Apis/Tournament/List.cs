/*
 * Fetches the tournaments currently running from "/multis/index" as a list of TournamentModel. No
 * parameters are sent.
 */
using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis.Tournament
{
    /// <summary>開催中のイベント通信クラス.</summary>
    [EntryPoint("/multis/index", "開催中のトーナメント一覧を取得")]
    public class List : Api<List<TournamentModel>>
    {
        public List()
        {
        }
    }
}
