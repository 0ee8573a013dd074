/*
 * A test coroutine that fetches recommended users twice, asserting each time that the list is not
 * empty. It then acquires a friend-usage node connection and calls ShowUser for the first
 * recommended user, expecting no error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Models.Apis;
using President.Networking;

namespace President.Tests
{
    [TestSuite("フレンド訪問テスト")]
    public class FriendVisitTestSuite : BasicTestSuite
    {
        [TestCase("フレンドの街に訪問する事ができる")]
        IEnumerator Visit()
        {
            Error error = null;
            UserMinListModel users = default(UserMinListModel);
            yield return HttpManager.Instance.RecomendUserList(u => users = u);
            Contract.Assert(users.users.Count > 0, "おすすめユーザは必ず存在する");

            yield return HttpManager.Instance.RecomendUserList(u => users = u);
            Contract.Assert(users.users.Count > 0, "おすすめユーザは必ず存在する");

            yield return AcquireNodeConnection(MultiPlayManager.Usage.FRIEND);
            var target = users.users.First();
            FriendLoginModel friend = default(FriendLoginModel);
            // The callback keeps both the error and the friend model, but only the error is
            // asserted on.
            yield return HttpManager.Instance.ShowUser((e, f) => { error = e; friend = f;}, target.id);
            Contract.Assert(! error.hasError, "フレンドの街にログインできる");
        }


    }
}
