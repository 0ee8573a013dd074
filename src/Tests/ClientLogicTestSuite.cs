/*
 * Sets up an offline session for client-side logic tests, with a fresh UserModel and Buildings and
 * no login. Defs are loaded for the suite, Logging.target is set to empty during the suite, and
 * Teardown sets it back to "test" and unloads the defs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Tests
{
    /// <summary>
    /// クライアント内部の論理的なテストを書いていくテストスイート
    /// </summary>
    [TestSuite("クライアント内部ロジックのテスト")]
    public class ClientLogicTestSuite : TestSuite
    {
        protected static Logger logger = new Logger("test");

        private UserModel m_user;
        private Buildings m_buildings;

        public override IEnumerator Prepare()
        {
            President.App.DefManager.LoadFromExternalResources();

            m_user      = new UserModel(0, "CURRENT_AREA");
            m_buildings = new Buildings();

            var smodel = new Session(m_user, m_buildings);
            smodel.Initialize();
            Logging.target = string.Empty;
            yield break;
        }

        public override IEnumerator Teardown()
        {
            Logging.target = "test";
            President.App.DefManager.Unload();

            yield break;
        }
    }
}
