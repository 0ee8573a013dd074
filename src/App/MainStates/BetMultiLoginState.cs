/*
 * Login variant for a bet multiplayer area. Entering plays the plane sound and fade, requests
 * ShowBetMulti for the area id given to Setup, and lets LoginState handle the reply through
 * OnLogin. Success moves on to StartingState with the BetMulti login type; an error fades back in
 * and returns to InGameState.
 */
using UnityEngine;
using System.Collections;

using President.Models.Apis;

namespace President.App.MainStates
{
    public class BetMultiLoginState : LoginState
    {
        int m_multiAreaId;

        public BetMultiLoginState()
        {
        }
        
        /// <summary>
        /// Call this before entering; otherwise the area id stays 0.
        /// </summary>
        public void Setup(int multiAreaId)
        {
            m_multiAreaId = multiAreaId;
        }
        
        protected override void EnterImpl()
        {
            StartCoroutine(Process());
        }

        IEnumerator Process()
        {
            SoundManager.I.PlaySE("121_e_move_airplain");
            Fade.Instance.OutOnPlane(true, GenerateLoadingContext());
            var api = new ShowBetMulti(m_multiAreaId);
            yield return api.Request(OnLogin);
        }

        protected override void Forward()
        {
            manager.State<Main>().Enter<StartingState>(s =>
            {
                s.Setup(StartingState.LoginType.BetMulti, false, true);
            });        
        }

        protected override void OnCompleteError(bool flag, Error error)
        {
            Fade.Instance.In();
            this.Enter<InGameState>();
        }
    }
}
