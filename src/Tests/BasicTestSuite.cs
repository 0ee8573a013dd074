/*
 * Base class for test suites that run against a real login. Prepare loads defs, swaps out the
 * stored cookie, logs in and builds a SinglePlayExecutor for the session. Teardown flushes pending
 * actions and restores what Prepare changed. Network errors reported by ActionSender are recorded,
 * and Teardown turns them into a failure only for tests that called DetectNetworkError. Helpers
 * cover waiting for sends to finish, reserving a multiplayer connection and moving a manual clock
 * forward.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Networking;

namespace President.Tests
{
    public class BasicTestSuite : TestSuite
    {
        protected static Logger logger = new Logger("test");

        protected Executor<UserModel> executor { get; private set; }

        protected UserModel user
        {
            get { return session.self; }
        }

        protected Session session { get; set; }

        Error m_lastError;
        bool m_detectNetworkError;
        string m_lastKey;
        string m_lastCookie;

        public override void SetupFixtures(string fixture)
        {
        }

        protected YieldInstruction AcquireNodeConnection(MultiPlayManager.Usage usage)
        {
            SingletonBehaviour<MultiPlayManager>.Instance.Use(usage, e => { });
            // The returned instruction finishes when MultiPlayManager is ready or after 10
            // seconds, whichever comes first.
            return UnityUtils.WaitUntilOrTimeout(SingletonBehaviour<TestRunner>.Instance, () => SingletonBehaviour<MultiPlayManager>.Instance.isReady, 10f);
        }

        public override IEnumerator Prepare()
        {
            executor = null;
            session = null;

            President.App.DefManager.LoadFromExternalResources();

            m_lastKey = string.Empty;
            // The current cookie is saved and cleared so the test logs in from an empty cookie;
            // Teardown puts the saved one back.
            m_lastCookie = CookieManager.GetCookie();

            CookieManager.SetCookie(string.Empty);

            m_lastError = null;
            m_detectNetworkError = false;

            var sender = InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance as ActionSender;
            // Only one retry is allowed, so a failing request reaches HandleNetworkError quickly.
            sender.retryCount = 1;
            sender.OnError += HandleNetworkError;

            // Login runs on the runner, and Prepare waits for its callback to set session before
            // creating the executor.
            runner.StartCoroutine(Login(x => { session = x; }));

            yield return runner.WaitUntil(() => session != null);

            executor = new SinglePlayExecutor(session);
        }

        protected IEnumerator Login(System.Action<Session> callback)
        {
            Session ret = null;
            global::Singleton<HttpManager>.Instance.HttpManagerStart(
                (res_err, login) =>
                {
                    // The login error argument is not checked; the loop below waits until
                    // DeriveSession has produced a session.
                    ret = login.DeriveSession();
                }
            );

            while(ret == null)yield return 0;
            callback(ret);
        }

        public override IEnumerator Teardown()
        {
            // Actions a test queued without flushing are sent before the defs and cookie are
            // restored.
            yield return FlushActions();
            
            InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.OnError -= HandleNetworkError;
            
            President.App.DefManager.Unload();

            CookieManager.SetCookie(m_lastCookie);
            SingletonBehaviour<MultiPlayManager>.Instance.Release();

            // A recorded error makes Teardown throw only when the test opted in through
            // DetectNetworkError.
            if(m_lastError != null && m_detectNetworkError) {
                throw new System.Exception("network error detected.");
            }
        }

        protected void DetectNetworkError()
        {
            m_detectNetworkError = true;
        }

        void HandleNetworkError(Error error)
        {
            logger.Error("network error: {0}", error);
            m_lastError = error;
        }

        protected YieldInstruction FlushActions()
        {
            return runner.StartCoroutine(_FlushActions());
        }

        protected IEnumerator _FlushActions()
        {
            InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.Flush();
            // One frame is skipped after Flush, then the wait continues until ActionSender and
            // HttpManager both report idle.
            yield return 0;
            while(InjectableSingletonBehaviour<ActionSender, IActionSender>.Instance.isWorking){
                yield return 0;
            }

            while(global::Singleton<HttpManager>.Instance.isWorking){
                yield return 0;
            }

            yield break;
        }

        protected void UseManualTime()
        {
            // The manual clock starts at the current time and wraps the previous default provider.
            var provider = new ManualTimeProvider(TimeProvider.time, TimeProvider.defaultProvider);
            TimeProvider.SetDefaultProvider(provider);
        }

        protected void Forward(float sec)
        {
            Forward(sec, 1);
        }

        /// <summary>
        /// This needs UseManualTime first; otherwise the cast yields null and GetTime throws. The
        /// time is split into div steps, each ticking the session before and after advancing
        /// sec/div, so Forward(10, 5) makes five 2-second steps and ten OnTick calls.
        /// </summary>
        protected void Forward(float sec, int div)
        {
            for(var i=0;i<div;++i){
                var provider = TimeProvider.defaultProvider as ManualTimeProvider;
                session.OnTick(provider.GetTime());
                provider.SetTime(provider.GetTime().AddSeconds(sec / div));
                session.OnTick(provider.GetTime());
            }
        }
    }
}
