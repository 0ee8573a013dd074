/*
 * A test coroutine that walks one multiplayer flow in order. It acquires a multi-usage node
 * connection and lists tournaments. It starts and finishes matchmaking for the first tournament,
 * fetches a multi area, then starts multiplay in that area. Each request is yielded, so each step
 * runs only after the previous one completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Apis;
using President.Models.Apis.MultiPlay;
using President.Models.Apis.Tournament;
using President.Models.Apis.MatchMaking;
using President.Networking;

namespace President.Tests
{
    [TestSuite("マルチのテスト")]
    public class MultiPlayTestSuite : BasicTestSuite
    {
        [TestCase("マッチングを成立させることができる")]
        IEnumerator Visit()
        {
            yield return AcquireNodeConnection(MultiPlayManager.Usage.MULTI);

            List<TournamentModel> tournaments = null;
            yield return new President.Models.Apis.Tournament.List().Request((e, list) => tournaments = list);
            Contract.Assert(tournaments.Count > 0, "トーナメントが開催されている");

            // The matchmaking callbacks discard their results, so only the tournament list and the
            // area response feed later steps.
            yield return new President.Models.Apis.MatchMaking.Start(tournaments.First(), string.Empty).Request((e, p) => { });
            yield return new President.Models.Apis.MatchMaking.Finish().Request((e, p) => { });

            MultiAreaModel area = null;
            yield return new GetMultiArea().Request((e, p) => area = p);

            MultiLoginModel login = null;
            // The area id comes from the GetMultiArea response captured just above.
            yield return new President.Models.Apis.MultiPlay.Start(area.multiAreaId, 0).Request((e, p) => login = p);
        }
    }
}
